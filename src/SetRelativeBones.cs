/*
 * Adds a per-bone offset, delta, to the local position of each listed bone in every LateUpdate.
 * With getBones, Start builds the list from the skinned mesh's bones with zero deltas.
 */
using System;
using UnityEngine;

[Serializable]
public class PreserveLocalPositionBone
{
    public Transform bone;
    public Vector3 delta;
}

[Serializable]
public class SetRelativeBones : MonoBehaviour
{
    public SkinnedMeshRenderer skinnedMesh;
    public PreserveLocalPositionBone[] bones;
    public bool getBones;

    public virtual void Start()
    {
        if (getBones)
        {
            bones = new PreserveLocalPositionBone[skinnedMesh.bones.Length];
            for (var i = 0; i < bones.Length; i++)
            {
                bones[i] = new PreserveLocalPositionBone();
                bones[i].bone = skinnedMesh.bones[i];
            }
        }
    }

    public virtual void LateUpdate()
    {
        // The delta is added to the current local position, not to a stored rest position, so it
        // accumulates unless something else rewrites the bone: (0, 0.01, 0) moves it 0.6 units
        // over 60 frames.
        for (var i = 0; i < bones.Length; i++) bones[i].bone.localPosition = bones[i].bone.localPosition + bones[i].delta;
    }
}
