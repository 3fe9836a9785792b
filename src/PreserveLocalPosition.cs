/*
 * Keeps a character's bones at an offset from a reference rig. Start spawns
 * originalCharacterPrefab, records the local position and rotation difference of each bone between
 * this skinned mesh and the spawned one, then destroys the spawned one. LateUpdate applies those
 * differences after animation each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class PreserveRelativeBone
{
	public Transform bone;
	public bool ignore;
	public Vector3 deltaPos;
	public Quaternion deltaRot;
}
[Serializable]
public class PreserveLocalPosition : MonoBehaviour
{
	public SkinnedMeshRenderer skinnedMesh;
	public GameObject originalCharacterPrefab;
	public PreserveRelativeBone[] bones;
	public bool preserveLocalRotation;
	public Transform[] ignoreList;
	public virtual void Start()
	{
		// Expects a parent whose children include a SkinnedMeshRenderer.
		skinnedMesh = transform.parent.GetComponentInChildren<SkinnedMeshRenderer>();
		var prefabA = (GameObject)UnityEngine.Object.Instantiate(originalCharacterPrefab, skinnedMesh.transform.position, skinnedMesh.transform.rotation);
		var prefabSkinnedMesh = (SkinnedMeshRenderer)prefabA.GetComponentInChildren(typeof(SkinnedMeshRenderer));
		var prefabBones = new Transform[prefabSkinnedMesh.bones.Length];
		var i = 0;
		for (; i < prefabBones.Length; i++)
			prefabBones[i] = prefabSkinnedMesh.bones[i];
		bones = new PreserveRelativeBone[skinnedMesh.bones.Length];
		i = 0;
		for (; i < bones.Length; i++)
		{
			bones[i] = new PreserveRelativeBone();
			bones[i].bone = skinnedMesh.bones[i];
			bones[i].deltaRot = Quaternion.identity;
			for (int j = 0; j < ignoreList.Length; j++)
			if (ignoreList[j] == bones[i].bone) bones[i].ignore = true;
			for (int j = 0; j < prefabBones.Length; j++)
			{
			    // Bones are matched by name; a bone with no match keeps zero position offset and
			    // an identity rotation.
			    if (bones[i].bone.name == prefabBones[j].name)
				{
					// E.g. a bone at (0,1.2,0) whose prefab bone sits at (0,1,0) gets a deltaPos
					// of (0,0.2,0).
					bones[i].deltaPos = bones[i].bone.localPosition - prefabBones[j].localPosition;
					bones[i].deltaRot = bones[i].bone.localRotation * Quaternion.Inverse(prefabBones[j].localRotation);
					break;
				}
			}
		}
		Destroy(prefabA);
	}
	public virtual void LateUpdate()
	{
		for (int i = 0; i < bones.Length; i++)
		{
			if (bones[i].ignore)
			{
				continue;
			}
			// The offset is added rather than assigned, so the result stays at the frame's pose
			// plus the offset only if something re-poses the bone every frame.
			bones[i].bone.localPosition += bones[i].deltaPos;
			if (preserveLocalRotation)
				bones[i].bone.localRotation *= bones[i].deltaRot;
		}
	}
	public virtual void Main()
	{
		return;
	}
}
