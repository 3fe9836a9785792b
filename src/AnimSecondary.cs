/*
 * Hands part of a character's animation over from six primary clips, owned by sibling components,
 * to matching secondary clips as blend rises. Setting start makes the next Update run SetVals
 * once, which finds the Animation on the parent and the components that own the primary clips,
 * then registers the six secondary clips under their own names. Each later Update advances blend,
 * and for every assigned secondary clip copies the primary's weight times blend onto it, one layer
 * higher, then scales the primary by one minus blend.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimSecondary : MonoBehaviour
{
	/// <summary>
	/// Stepped once per Update; its current value is the fraction of each primary clip's weight
	/// moved over to the secondary clip.
	/// </summary>
	public FloatLerp blend;
	public Animation animationComponent ; //animation component object	
	
	public IdleAnimation idleAnimation ;
	public SideMovementAnimation sideMovementAnimation ;
	public JumpSwimAnimation jumpSwimAnimation ;
	public Hurt hurt ;
	
	public AnimationClip idleAnimationClip ;
	public AnimationClip jumpUpAnimationClip ;
	public AnimationClip fallDownAnimationClip ;
	public AnimationClip landAnimationClip ;
	public AnimationClip runAnimationClip ;
	public AnimationClip hurtAnimationClip ;
	
	public bool start ;
	public bool @using ;
	
	public virtual void SetVals ()
	{
		// Taken from the parent, so this component must sit on a child of the animated object.
		animationComponent = transform.parent.GetComponent<Animation>();
		
		idleAnimation = (IdleAnimation) GetComponent(typeof(IdleAnimation));
		sideMovementAnimation = (SideMovementAnimation) GetComponent(typeof(SideMovementAnimation));
		jumpSwimAnimation = (JumpSwimAnimation) GetComponent(typeof(JumpSwimAnimation));
		hurt = (Hurt) transform.parent.GetComponentInChildren(typeof(Hurt));
		
		// Each clip is keyed by its own name, which the lookups in Update rely on; SetVals reads
		// the name of all six clips, so each must be assigned before start is set.
		animationComponent.AddClip(idleAnimationClip, idleAnimationClip.name);
		animationComponent.AddClip(jumpUpAnimationClip, jumpUpAnimationClip.name);
		animationComponent.AddClip(fallDownAnimationClip, fallDownAnimationClip.name);
		animationComponent.AddClip(landAnimationClip, landAnimationClip.name);
		animationComponent.AddClip(runAnimationClip, runAnimationClip.name);
		animationComponent.AddClip(hurtAnimationClip, hurtAnimationClip.name);
	}
	
	public virtual void Update ()
	{
		if (start)
		{
			start = false;
			@using = true;
			SetVals();
		}
		
		// Runs before the @using check, so blend keeps moving even before start has been handled.
		blend.Lerp();
		
		if (!@using)	return;
		
		// Once both current and target are below 0.01, current snaps to 0 and no weights are
		// touched; for example current 0.005 heading to 0 ends the fade that frame.
		if (!(blend.current >= 0.01f) && !(blend.target >= 0.01f))	blend.current = 0;
		else if (!(blend.current <= 0))//needed to not fade the original animation layer
		{
			float animationWeight ;
			//idle animation, goes off
			if (idleAnimationClip != null)
			{
				// Example: a primary weight of 0.6 with blend 0.25 gives the secondary clip 0.15.
				animationWeight = animationComponent[idleAnimation.idleAnimation.name].weight * blend.current;
				// The secondary clip stays disabled at a share of 0.05 or less.
				animationComponent[idleAnimationClip.name].enabled = animationWeight > 0.05f;
				animationComponent[idleAnimationClip.name].weight = animationWeight;
				// One layer above the primary clip, so it takes priority over it.
				animationComponent[idleAnimationClip.name].layer = animationComponent[idleAnimation.idleAnimation.name].layer + 1;
				// The base weight is scaled by the remaining share of the blend, so with a base
				// of 0.8 and a blend of 0.5 it becomes 0.8 * 0.5 = 0.4. The same order is used for
				// the other five clips.
				animationComponent[idleAnimation.idleAnimation.name].weight = animationComponent[idleAnimation.idleAnimation.name].weight  * (1- blend.current);
			}
			//jump animation, goes off
			if (jumpUpAnimationClip != null)
			{
				animationWeight = animationComponent[jumpSwimAnimation.jumpUpAnimation.name].weight * blend.current;
				animationComponent[jumpUpAnimationClip.name].enabled = animationWeight > 0.05f;
				animationComponent[jumpUpAnimationClip.name].weight = animationWeight;
				animationComponent[jumpUpAnimationClip.name].layer = animationComponent[jumpSwimAnimation.jumpUpAnimation.name].layer + 1;
				// The primary is scaled only after its weight was read above, so both parts add
				// back to the original: 0.6 * 0.25 + 0.6 * 0.75 = 0.6.
				animationComponent[jumpSwimAnimation.jumpUpAnimation.name].weight = animationComponent[jumpSwimAnimation.jumpUpAnimation.name].weight * (1 - blend.current);
			}
			//fallDown animation, goes off
			if (fallDownAnimationClip != null)
			{
				animationWeight = animationComponent[jumpSwimAnimation.fallDownAnimation.name].weight * blend.current;
				animationComponent[fallDownAnimationClip.name].enabled = animationWeight > 0.05f;
				animationComponent[fallDownAnimationClip.name].weight = animationWeight;
				animationComponent[fallDownAnimationClip.name].layer = animationComponent[jumpSwimAnimation.fallDownAnimation.name].layer + 1;
				animationComponent[jumpSwimAnimation.fallDownAnimation.name].weight = animationComponent[jumpSwimAnimation.fallDownAnimation.name].weight  * (1 - blend.current);
			}
			//land animation, goes off
			if (landAnimationClip != null)
			{
				animationWeight = animationComponent[jumpSwimAnimation.landAnimation.name].weight * blend.current;
				animationComponent[landAnimationClip.name].enabled = animationWeight > 0.05f;
				animationComponent[landAnimationClip.name].weight = animationWeight;
				animationComponent[landAnimationClip.name].layer =  animationComponent[jumpSwimAnimation.landAnimation.name].layer + 1;
				animationComponent[jumpSwimAnimation.landAnimation.name].weight = animationComponent[jumpSwimAnimation.landAnimation.name].weight  * (1 - blend.current);
			}
			//run animation, goes off
			if (runAnimationClip != null)
			{
				animationWeight = animationComponent[sideMovementAnimation.runAnimation.name].weight * blend.current;
				animationComponent[runAnimationClip.name].enabled = animationWeight > 0.05f;
				animationComponent[runAnimationClip.name].weight = animationWeight;
				animationComponent[runAnimationClip.name].layer = animationComponent[sideMovementAnimation.runAnimation.name].layer + 1;
				animationComponent[sideMovementAnimation.runAnimation.name].weight = animationComponent[sideMovementAnimation.runAnimation.name].weight  * (1 - blend.current);
			}
			//hurt animation
			if (hurtAnimationClip != null)
			{
				// Uses the clip held by the Hurt component found among the parent's children in
				// SetVals.
				animationWeight = animationComponent[hurt.hurtClip.name].weight * blend.current;
				animationComponent[hurtAnimationClip.name].enabled = animationWeight > 0.05f;
				animationComponent[hurtAnimationClip.name].weight = animationWeight;
				animationComponent[hurtAnimationClip.name].layer = animationComponent[hurt.hurtClip.name].layer + 1;
				animationComponent[hurt.hurtClip.name].weight = animationComponent[hurt.hurtClip.name].weight  * (1 - blend.current);
			}
		}
	}
}
