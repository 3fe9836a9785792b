/*
 * Plays a looping clip on an Animation found up the hierarchy while the animationPlay toggle is
 * on, fading its weight with a FloatLerp at blendSpeed. While playing it can brake the Rigidbody,
 * block movement and jumping, fade other states toward zero, and play random sounds. Switching on
 * can drop a held object, and switching off can start an exit animation.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayLoopAnimation : MonoBehaviour
{
	public Animation animationComponent;

	public ToggleBoolean animationPlay;

	public AnimationClip loopAnimation;

	public bool useExitAnimation;

	public PlayStillAnimation exitAnimation;

	public FloatLerp loopAnimationWeightControl;

	public int layer;

	public float blendSpeed;

	public float animationStartTime;

	public bool applyBrake = true;

	public float brake;

	public Rigidbody brakeRigidbody;

	public bool disableMovement;

	public SideMovement sideMovement;

	public bool disableJump;

	public JumpSwim jumpSwim;

	public bool dropObject;

	public PickUpRigidbody pickUp;

	public float loopFadeOutDelayTime;

	public float loopFadeOutTime;

	public bool fadeOutAnim;

	public AudioSource[] randomSounds;

	public Vector2 randomPitchRange = new Vector2(0.9f, 1.1f);

	public bool forceWeightWhenPlaying;

	[Space(30f)]
	public bool blendOutAllOthers;

	[Space(30f)]
	public bool instantCutAnim;

	/// <summary>
	/// Clears both current and previous toggle values and disables the clip at once, with no fade.
	/// </summary>
	public virtual void InstantCutAnim()
	{
		this.animationPlay.current = false;
		this.animationPlay.previous = false;
		this.animationComponent[this.loopAnimation.name].enabled = false;
	}

	public virtual void Start()
	{
		this.animationComponent = FindUtility.ReverseFindAnimation(this.transform);
		this.brakeRigidbody = FindUtility.ReverseFindRigidbody(this.transform);
		// A blendSpeed of 0 becomes 10.
		if (this.blendSpeed == 0)
		{
			this.blendSpeed = 10f;
		}
	}

	public virtual void Update()
	{
		// One-shot trigger, cleared after use.
		if (this.instantCutAnim)
		{
			this.InstantCutAnim();
			this.instantCutAnim = false;
		}
		// Retries the lookup every frame; nothing else runs until it succeeds.
		if (!this.animationComponent)
		{
			this.animationComponent = FindUtility.ReverseFindAnimation(this.transform);
			return;
		}
		this.animationPlay.Update();
		// Lerp runs before the speed is assigned, so a changed blendSpeed takes effect the next
		// frame.
		this.loopAnimationWeightControl.Lerp();
		this.loopAnimationWeightControl.speed = this.blendSpeed;
		// On switching on, the clip restarts at time 0 on layer with target weight 1.
		if (this.animationPlay.toggledTrue)
		{
			this.loopAnimationWeightControl.target = 1f;
			this.animationComponent[this.loopAnimation.name].enabled = true;
			this.animationComponent[this.loopAnimation.name].time = 0;
			this.animationComponent[this.loopAnimation.name].layer = this.layer;
			this.animationStartTime = Time.time;
			if (this.dropObject)
			{
				if (!this.pickUp && this.transform.parent)
				{
					this.pickUp = (PickUpRigidbody)this.transform.parent.GetComponentInChildren(typeof(PickUpRigidbody));
				}
				if (this.pickUp)
				{
					this.pickUp.pickUp = false;
				}
			}
		}
		if (this.animationPlay.current)
		{
			if (this.forceWeightWhenPlaying)
			{
				this.loopAnimationWeightControl.target = 1f;
			}
			if (!this.sideMovement && this.transform.parent)
			{
				this.sideMovement = (SideMovement)this.transform.parent.GetComponentInChildren(typeof(SideMovement));
			}
			if (this.disableMovement && this.sideMovement)
			{
				// Renewed every playing frame, so the block ends half a second after playback
				// stops.
				this.sideMovement.disableMovementUntil = Time.time + 0.5f;
			}
			if (!this.jumpSwim && this.transform.parent)
			{
				this.jumpSwim = (JumpSwim)this.transform.parent.GetComponentInChildren(typeof(JumpSwim));
			}
			if (this.disableJump && this.jumpSwim)
			{
				this.jumpSwim.disableJumpUntil = Time.time + 0.5f;
			}
			if (this.blendOutAllOthers)
			{
				IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.animationComponent);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is AnimationState))
					{
						current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(AnimationState));
					}
					AnimationState animationState = (AnimationState)current;
					if (animationState.clip != this.loopAnimation)
					{
						// Each frame removes the fraction deltaTime × blendSpeed of every other
						// state's weight; at 60 fps and speed 10 that is about 17%.
						animationState.weight = Mathf.Lerp(animationState.weight, 0, Time.deltaTime * this.blendSpeed);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, animationState);
					}
				}
			}
		}
		if (this.animationPlay.toggledFalse)
		{
			// Switching off sets the fade target to 0 and can start the exit animation;
			// fadeOutAnim stays set until loopFadeOutDelayTime has passed.
			this.loopAnimationWeightControl.target = 0;
			if (this.useExitAnimation)
			{
				this.exitAnimation.animationPlay.current = true;
			}
			this.fadeOutAnim = true;
			this.loopFadeOutTime = Time.time + this.loopFadeOutDelayTime;
		}
		if (this.fadeOutAnim && Time.time > this.loopFadeOutTime)
		{
			this.fadeOutAnim = false;
		}
		this.animationComponent[this.loopAnimation.name].weight = this.loopAnimationWeightControl.current;
		if (this.applyBrake && this.animationPlay.current)
		{
			if (!this.brakeRigidbody && this.transform.parent)
			{
				this.brakeRigidbody = (Rigidbody)this.transform.parent.GetComponentInChildren(typeof(Rigidbody));
			}
			if (this.brakeRigidbody)
			{
				// Pulls velocity toward zero by deltaTime × brake each frame.
				this.brakeRigidbody.velocity = Vector3.Lerp(this.brakeRigidbody.velocity, Vector3.zero, Time.deltaTime * this.brake);
			}
		}
		// Only when none of the sounds is playing does a random one start, with a pitch drawn from
		// randomPitchRange; with 3 sounds a Random.value of 0.5 picks index 1.
		if (this.animationPlay.current && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.randomSounds, null) && this.randomSounds.Length > 0)
		{
			bool anyPlaying = false;
			for (int i = 0; i < this.randomSounds.Length; i++)
			{
				if (this.randomSounds[i].isPlaying)
				{
					anyPlaying = true;
					break;
				}
			}
			if (!anyPlaying)
			{
				int index = (int)(UnityEngine.Random.value * (float)this.randomSounds.Length);
				this.randomSounds[index].pitch = UnityEngine.Random.Range(this.randomPitchRange.x, this.randomPitchRange.y);
				this.randomSounds[index].Play();
			}
		}
	}
}
