/*
 * Poses one main clip and an optional array of secondary clips on the Animation component of this
 * object. Each entry point sets the chosen clip's state directly: enabled, weight 1, layer, blend
 * mode, and a time and speed. Start and the playAgain flag run the main clip from zero at speed;
 * the Set methods freeze a clip at a given time; alone disables every other state.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class PlayAnimation : MonoBehaviour
{
	public AnimationClip animationClip ;

	/// <summary>
	/// Playback speed for Start, playAgain and PlaySecondary; the Set methods use 0 instead.
	/// </summary>
	public float speed  ;

	public int layer  ;
	
	public AnimationBlendMode blendMode  ;

	public bool playAtStart ;

	/// <summary>
	/// Set true to restart the main clip on the next Update; it clears itself.
	/// </summary>
	public bool playAgain ;

	public Animation animComp ;

	public AnimationClip[] animationClipSecondary ;
	
	public virtual void Start ()
	{
		// Replaces any inspector value with the Animation on this object.
		animComp = GetComponent<Animation>();
		
		if (playAtStart)
		{
			animComp[animationClip.name].enabled = true;
			animComp[animationClip.name].weight = 1f;
			animComp[animationClip.name].speed = speed;
			animComp[animationClip.name].layer = layer;
			animComp[animationClip.name].time = 0;
			animComp[animationClip.name].blendMode = blendMode;
		}
	}
	
	public virtual void Update ()
	{
		if (playAgain)
		{
			animComp[animationClip.name].enabled = true;
			animComp[animationClip.name].weight = 1f;
			animComp[animationClip.name].speed = speed;
			animComp[animationClip.name].layer = layer;
			animComp[animationClip.name].time = 0;
			animComp[animationClip.name].blendMode = blendMode;

			playAgain = false;
		}
	}


	/// <summary>
	/// ID indexes animationClipSecondary with no range check; an ID at or past the length throws.
	/// </summary>
	public virtual void PlaySecondary (int ID,bool alone)
	{
		// Returns without change when there are no secondary clips.
		if (RuntimeServices.EqualityOperator(animationClipSecondary, null) || animationClipSecondary.Length == 0)
			return;
		
		animComp[animationClipSecondary[ID].name].enabled = true;
		animComp[animationClipSecondary[ID].name].weight = 1f;
		animComp[animationClipSecondary[ID].name].speed = speed;
		animComp[animationClipSecondary[ID].name].layer = layer;
		animComp[animationClipSecondary[ID].name].time = 0;
		animComp[animationClipSecondary[ID].name].blendMode = blendMode;
		
		if (alone)
		{
			// Only disables the other states; their weights and times stay as they were.
			foreach(AnimationState animState in animComp)
			if (animState != animComp[animationClipSecondary[ID].name])
			{
				animState.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Speed 0 holds the main clip at time seconds.
	/// </summary>
	public virtual void Set (float time,bool alone)
	{
		animComp[animationClip.name].enabled = true;
		animComp[animationClip.name].weight = 1f;
		animComp[animationClip.name].speed = 0;
		animComp[animationClip.name].layer = layer;
		animComp[animationClip.name].time = time;
		animComp[animationClip.name].blendMode = blendMode;

		if (alone)
		{
			foreach(AnimationState animState in animComp)
			if (animState != animComp[animationClip.name])
			{
				animState.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// normalized is a fraction of the clip length, e.g. 0.5 holds the pose halfway through.
	/// </summary>
	public virtual void SetNormalized (float normalized,bool alone)
	{
		animComp[animationClip.name].enabled = true;
		animComp[animationClip.name].weight = 1f;
		animComp[animationClip.name].speed = 0;
		animComp[animationClip.name].layer = layer;
		animComp[animationClip.name].normalizedTime = normalized;
		animComp[animationClip.name].blendMode = blendMode;

		if (alone)
		{
			foreach(AnimationState animState in animComp)
			if (animState != animComp[animationClip.name])
			{
				animState.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Same as Set, for the secondary clip at index ID.
	/// </summary>
	public virtual void SetSecondary (int ID, float time,bool alone)
	{
		if (RuntimeServices.EqualityOperator(animationClipSecondary, null) || animationClipSecondary.Length == 0)
			return;
		
		animComp[animationClipSecondary[ID].name].enabled = true;
		animComp[animationClipSecondary[ID].name].weight = 1f;
		animComp[animationClipSecondary[ID].name].speed = 0;
		animComp[animationClipSecondary[ID].name].layer = layer;
		animComp[animationClipSecondary[ID].name].time = time;
		animComp[animationClipSecondary[ID].name].blendMode = blendMode;
		
		if (alone)
		{
			foreach(AnimationState animState in animComp)
			if (animState != animComp[animationClipSecondary[ID].name])
			{
				animState.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Same as SetNormalized, for the secondary clip at index ID.
	/// </summary>
	public virtual void SetSecondaryNormalized (int ID, float normalized,bool alone)
	{
		if (RuntimeServices.EqualityOperator(animationClipSecondary, null) || animationClipSecondary.Length == 0)
			return;
		
		animComp[animationClipSecondary[ID].name].enabled = true;
		animComp[animationClipSecondary[ID].name].weight = 1f;
		animComp[animationClipSecondary[ID].name].speed = 0;
		animComp[animationClipSecondary[ID].name].layer = layer;
		animComp[animationClipSecondary[ID].name].normalizedTime = normalized;
		animComp[animationClipSecondary[ID].name].blendMode = blendMode;
		
		if (alone)
		{
			foreach(AnimationState animState in animComp)
			if (animState != animComp[animationClipSecondary[ID].name])
			{
				animState.enabled = false;
			}
		}
	}
	
	public virtual void Main ()
	{}
}
