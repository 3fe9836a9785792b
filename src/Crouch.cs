using System;
using UnityEngine;

[Serializable]
public class Crouch : MonoBehaviour
{
	public AnimationClip crouchAnimationClip;
	public FloatLerp crouchAnimClipWeight;
	public int layer = 3;
	public ToggleBoolean crouching;
	public float crouchDodgeDuration = 1f;
	public SideMovement sideMovement;
	public SideMovementAnimation sideMovementAnimation;
	public JumpSwim jumpSwim;
	public ControllerInput controller;
	public p isGrounded;
	public Animation animationComponent;
	public CapsuleCollider charCollider;
	public Vector3 standColliderCenter;
	public float standColliderHeight;
	public Vector3 crouchColliderCenter;
	public float crouchColliderHeight;
	public UVFrameGroups frameGroups;
	public float disableUntil;
	
	#if true	
	public virtual void Start()
	{
		sideMovement = (SideMovement) transform.parent.GetComponentInChildren(typeof(SideMovement));
		sideMovementAnimation = (SideMovementAnimation) transform.parent.GetComponentInChildren(typeof(SideMovementAnimation));
		jumpSwim = (JumpSwim) transform.parent.GetComponentInChildren(typeof(JumpSwim));
		controller = (ControllerInput) transform.parent.GetComponentInChildren(typeof(ControllerInput));
		isGrounded = (p) transform.parent.GetComponentInChildren(typeof(p));
		animationComponent = (Animation) transform.parent.GetComponent(typeof(Animation));
		charCollider = (CapsuleCollider) transform.parent.GetComponent(typeof(Collider));
		frameGroups = (UVFrameGroups) transform.parent.GetComponentInChildren(typeof(UVFrameGroups));
		standColliderCenter = charCollider.center;
		standColliderHeight = charCollider.height;
	}

	public virtual void Update()
	{
		crouchAnimClipWeight.Lerp();
		if (Time.time > disableUntil && isGrounded.isGrounded && controller.inputAxis.current.y < -0.5f && !sideMovement.isRunning)
		{
			crouching.current = true;
		}
		else
		{
			crouching.current = false;
		}
		crouching.Update();
		if (crouching.toggledTrue)
		{
			charCollider.center = crouchColliderCenter;
			charCollider.height = crouchColliderHeight;
			crouchAnimClipWeight.target = 1f;
			frameGroups.SetFrame("Right Leg", "Side");
		}
		if (crouching.toggledFalse)
		{
			charCollider.center = standColliderCenter;
			charCollider.height = standColliderHeight;
			crouchAnimClipWeight.target = 0;
			frameGroups.SetFrame("Right Leg", "Front");
		}
		animationComponent[crouchAnimationClip.name].enabled = true;
		animationComponent[crouchAnimationClip.name].layer = layer;
		animationComponent[crouchAnimationClip.name].weight = crouchAnimClipWeight.current;
	}

	public virtual bool IsDodging()
	{
		return crouching.current && Time.time < crouching.toggledTrueTime + crouchDodgeDuration;
	}

	public virtual void Main()
	{
	}
	#endif
}
