using UnityEngine;
using System;

/// <summary>
/// Drives the base idle clip and lowers its weight as the look-up and secondary clips take over.
/// </summary>
[Serializable]
public class IdleAnimation : MonoBehaviour
{
	public bool autoFindComponents = true ;
	public Animation characterAnimation ; //animation component
	public AnimationClip idleAnimation , almostFallAnimation ; //what animations to play
	private FloatSmoothDamp almostFallAnimationWeight ; //almost fall animation transition
	private float idleRandomize ; //randomizer for the speed
	public bool useFrameGroups ; //whether u should use uv frame values to update
	public UVFrameGroups frameGroups ;
	public LookUp lookUp ; //lookup component, for animations
	public bool cancelAnimations ; //cancel all running animations, to use a ragdoll
	
	[Space(30.0f)]
	public AnimSecondary secondary ; //animation secondary layer
	
	[NonSerialized]
	public static int left = -1 , right = 1 ; //player side
	[NonSerialized]
	public static float blendTime = 0.1f ;
	
	public virtual void Start ()
	{
		// Searches this object's children first, then the parent's children for anything still
		// missing.
		if (autoFindComponents)
		{
			characterAnimation = (Animation) GetComponentInChildren(typeof(Animation));
			lookUp = (LookUp) GetComponentInChildren(typeof(LookUp));
			if (transform.parent != null)
			{
				if (characterAnimation == null)		characterAnimation = (Animation) transform.parent.gameObject.GetComponentInChildren(typeof(Animation));
				if (lookUp == null)	lookUp = (LookUp) transform.parent.GetComponentInChildren(typeof(LookUp));
				if (secondary == null)	secondary = (AnimSecondary) transform.parent.GetComponentInChildren(typeof(AnimSecondary));
			}
		}
		
		// The idle clip must be assigned and exist on the Animation, since its name is used here
		// without a check.
		characterAnimation[idleAnimation.name].enabled = true;
		if (almostFallAnimation != null)
			characterAnimation[almostFallAnimation.name].enabled = true;
		
		if (almostFallAnimation != null)
		{
			almostFallAnimationWeight = new FloatSmoothDamp();
			almostFallAnimationWeight.time = blendTime;
		}
		
		idleRandomize = UnityEngine.Random.value;
	}
	
	public virtual void Update ()
	{
		float secondaryWeight = 0 ;
		
		if (secondary != null)
			secondaryWeight = secondary.blend.current;
		
		if (characterAnimation != null)
		{
			characterAnimation[idleAnimation.name].enabled = true;
			if (almostFallAnimation != null)
				characterAnimation[almostFallAnimation.name].enabled = true;
		}
		
		if (useFrameGroups) {
			frameGroups.SetFrame("Eyes","Open");
			frameGroups.SetFrame("Mouth","Closed");
		}
		
		if (characterAnimation != null)
		{
			characterAnimation[idleAnimation.name].enabled = true;
			if (almostFallAnimation != null)
				characterAnimation[almostFallAnimation.name].enabled = true;
			
			//make it a little bit faster in general
			characterAnimation[idleAnimation.name].time = Time.time * (1.0f + (idleRandomize * 0.1f)) + idleRandomize;
			//decrease this value if other things than idle should be played
			float w = 1.0f;
			if (lookUp == null)
				w = 1.0f - secondaryWeight;
			else //only do idle animation if no other animation is running
				w = 1 - characterAnimation[lookUp.lookUpAnimationClip.name].weight - secondaryWeight;
			characterAnimation[idleAnimation.name].weight = w;
			
			characterAnimation[idleAnimation.name].enabled = w > 0.05f;
			
			if (cancelAnimations)
			{
				if (idleAnimation != null)
					characterAnimation[idleAnimation.name].weight = 0 ;
				if (almostFallAnimation != null)
					characterAnimation[almostFallAnimation.name].weight = 0;
			}
		}
	}
	
	public virtual void  SetAnimComp ( Animation newAnimComp  )
	{
		characterAnimation = newAnimComp;
	}
	
	/// <summary>
	/// Returns false when no almost-fall clip is set, which keeps the weight from being read before
	/// it exists.
	/// </summary>
	public virtual bool IsAlmostFalling ()
	{
		return almostFallAnimation != null && !(almostFallAnimationWeight.current <= 0.1f);
	}
}
