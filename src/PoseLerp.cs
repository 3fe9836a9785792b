/*
 * Runs in edit mode as well. In play mode it eases a set of bones' local rotations toward matching
 * source bones by a lerped weight, and copies the source rotations outright for a second set. It
 * also moves addDeltaPos by how far deltaPosSource has shifted from its start. In edit mode,
 * ticking getSourceBones fills the source arrays by bone name once. Each source array is paired by
 * index with its target array.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class PoseLerp : MonoBehaviour
{
	public FloatLerp lerpValue;

	[Space(20f)]
	public Transform[] lerpLocalRotation;

	public Transform[] lerpLocalRotationSource;

	[Space(20f)]
	public Transform[] forceLocalRotation;

	public Transform[] forceLocalRotationSource;

	[Space(20f)]
	public Transform sourceBonesRoot;

	public bool getSourceBones;

	[Space(40f)]
	public Transform[] addDeltaPos;

	public Transform deltaPosSource;

	public Vector3 deltaPosDefault;

	[Space(40f)]
	public PlayStillAnimation anim;

	public bool playNow;

	public virtual void Start()
	{
		// Baseline for the offset measured in LateUpdate.
		deltaPosDefault = deltaPosSource.localPosition;
	}

	public virtual void LateUpdate()
	{
		if (Application.isPlaying)
		{
			Vector3 deltaPos = deltaPosSource.localPosition - deltaPosDefault;
			// Scaled per component by this object's local scale. For example, (1,0,0) with scale
			// (-1,1,1) becomes (-1,0,0).
			deltaPos = Vector3.Scale(deltaPos, transform.localScale);
			// The blend weight aims at the inverse of the still-animation weight. For example,
			// 0.25 gives a target of 0.75.
			lerpValue.target = 1 - anim.stillAnimationWeightControl.current;
			lerpValue.Lerp();
			for (int i = 0; i < lerpLocalRotation.Length; i++)
			{
				// Lerps from the current rotation each frame, so the bone eases toward the source
				// rather than jumping to it.
				lerpLocalRotation[i].localRotation = Quaternion.Lerp(lerpLocalRotation[i].localRotation, lerpLocalRotationSource[i].localRotation, lerpValue.current);
			}
			for (int j = 0; j < forceLocalRotation.Length; j++)
			{
				forceLocalRotation[j].localRotation = forceLocalRotationSource[j].localRotation;
			}
			for (int k = 0; k < addDeltaPos.Length; k++)
			{
				// The local-space offset is added to world positions every frame.
				addDeltaPos[k].position = addDeltaPos[k].position + deltaPos;
			}
			if (playNow)
			{
				// Cleared first so that the animation is started only once per tick.
				playNow = false;
				anim.animationPlay.current = true;
			}
		}
		else if (getSourceBones)
		{
			// Cleared first so the search runs once for each time the box is ticked in the editor.
			getSourceBones = false;
			GetSourceBones();
		}
	}

	public virtual void GetSourceBones()
	{
		// Each source is stored at the index of the target bone with the same name, so the source
		// arrays stay in step with the target arrays.
		Transform[] sourceBones = sourceBonesRoot.GetComponentsInChildren<Transform>();
		Transform[] lerpSources = new Transform[lerpLocalRotation.Length];
		Transform[] forceSources = new Transform[forceLocalRotation.Length];
		for (int i = 0; i < sourceBones.Length; i++)
		{
			for (int j = 0; j < lerpLocalRotation.Length; j++)
			{
				if (sourceBones[i].name == lerpLocalRotation[j].name)
				{
					lerpSources[j] = sourceBones[i];
				}
			}
			for (int k = 0; k < forceLocalRotation.Length; k++)
			{
				if (sourceBones[i].name == forceLocalRotation[k].name)
				{
					forceSources[k] = sourceBones[i];
				}
			}
		}
		lerpLocalRotationSource = lerpSources;
		forceLocalRotationSource = forceSources;
	}
}
