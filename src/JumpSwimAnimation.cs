/*
 * Drives a character's jump, fall, land, swim and ledge-grab weights on a legacy Animation
 * component. It works from the Rigidbody's vertical velocity and from the grounded, underwater and
 * ledge flags of related components. Start can look those components up under the parent. Each
 * Update then picks a target weight per clip for the current state, eases the stored weights
 * toward those targets and writes them to the animation states. Jump, fall and land use
 * Mathf.SmoothDamp over blendTime, the swim clips use FloatSmoothDamp and the ledge clips use
 * FloatLerp. Clips whose weight is near zero are disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class JumpSwimAnimation : MonoBehaviour
{
	public bool autoGetComponents = true;

	public Animation anim;

	public p isGrounded;

	public SideMovement sideMovement;

	public JumpSwim jumpSwim;

	public UnderWater underwater;

	public Rigidbody rb;

	public int layer = 1;

	public AnimationClip jumpUpAnimation;

	public AnimationClip fallDownAnimation;

	public AnimationClip landAnimation;

	public AnimationClip compressAnimation;

	public AnimationClip swimIdle;

	public AnimationClip swim;

	public AnimationClip wallJumpAnim;

	public AnimationClip grabLedgeAnim;

	public AnimationClip grabLedgeFallAnim;

	public bool useFrameGroups;

	public UVFrameGroups frameGroups;

	public float blendTime = 0.1f;

	public AnimationCurve blendSpeedCurve;

	/// <summary>
	/// Scales downward landing speed into the land weight; with 0.1, touching down at -8 gives a
	/// target of 0.8, and anything from -10 down clamps to 1.
	/// </summary>
	public float landMultiplier = 1f;

	public float blendValue;

	/// <summary>
	/// Each clip has a target, a current value and a SmoothDamp velocity; the velocity fields are
	/// SmoothDamp's ref state and must persist between frames.
	/// </summary>
	public float targetJumpUpBlend;

	public float currentJumpUpBlend;

	public float jumpUpBlendVelocity;

	public float targetFallDownBlend;

	public float currentFallDownBlend;

	public float fallDownBlendVelocity;

	public float targetLandBlend;

	public float currentLandBlend;

	public float landBlendVelocity;

	public FloatSmoothDamp swimIdleBlend;

	public FloatSmoothDamp swimBlend;

	public FloatLerp grabLedgeWeight;

	public FloatLerp grabLedgeFallWeight;

	public int grabLedgelayer = 4;

	public AnimationCurve grabLedgeBlendCurve;

	/// <summary>
	/// Set on the first grounded frame so the landing impact is sampled once per touchdown; cleared
	/// when airborne outside water.
	/// </summary>
	public bool lockLand;

	/// <summary>
	/// Time.time of the latest touchdown, used to fade the land clip before it ends.
	/// </summary>
	public float landTime;

	public float compressMultiplier = 1f;

	/// <summary>
	/// Zeroes the output weights after blending, while the stored blends keep smoothing underneath.
	/// </summary>
	public bool cancelAnimations;

	[Space(30f)]
	public AnimSecondary secondary;

	public virtual void Start()
	{
		// Searches from the parent's GameObject down, so the parent and siblings are covered;
		// without a parent no search happens and inspector values are kept.
		if (this.autoGetComponents && this.transform.parent)
		{
			if (this.anim == null)
			{
				this.anim = (Animation)this.transform.parent.gameObject.GetComponentInChildren(typeof(Animation));
			}
			if (this.isGrounded == null)
			{
				this.isGrounded = (p)this.transform.parent.gameObject.GetComponentInChildren(typeof(p));
			}
			if (this.sideMovement == null)
			{
				this.sideMovement = (SideMovement)this.transform.parent.gameObject.GetComponentInChildren(typeof(SideMovement));
			}
			if (this.jumpSwim == null)
			{
				this.jumpSwim = (JumpSwim)this.transform.parent.gameObject.GetComponentInChildren(typeof(JumpSwim));
			}
			if (this.underwater == null)
			{
				this.underwater = (UnderWater)this.transform.parent.gameObject.GetComponentInChildren(typeof(UnderWater));
			}
			if (this.rb == null)
			{
				this.rb = (Rigidbody)this.transform.parent.gameObject.GetComponentInChildren(typeof(Rigidbody));
			}
			if (this.secondary == null)
			{
				this.secondary = (AnimSecondary)this.transform.parent.GetComponentInChildren(typeof(AnimSecondary));
			}
		}
		this.SetAnims();
		// Swim blends are created anew here, replacing any inspector values, with their smoothing
		// time tied to blendTime.
		this.swimIdleBlend = new FloatSmoothDamp();
		this.swimIdleBlend.time = this.blendTime;
		this.swimBlend = new FloatSmoothDamp();
		this.swimBlend.time = this.blendTime;
		// A ledge speed left at zero is replaced by 3.
		if (this.grabLedgeWeight.speed == 0)
		{
			this.grabLedgeWeight.speed = 3f;
		}
		if (this.grabLedgeFallWeight.speed == 0)
		{
			this.grabLedgeFallWeight.speed = 3f;
		}
	}

	public virtual void SetAnimComp(Animation newAnimComp)
	{
		this.anim = newAnimComp;
		this.SetAnims();
	}

	/// <summary>
	/// Enables jump, fall and land only while their stored blend exceeds 0.1 and puts them on
	/// layer; the swim pair is handled only when both swim clips are assigned. The jump, fall and
	/// land clips must be assigned because their names index the Animation.
	/// </summary>
	public virtual void SetAnims()
	{
		if (this.anim)
		{
			this.anim[this.jumpUpAnimation.name].enabled = (this.currentJumpUpBlend > 0.1f);
			this.anim[this.fallDownAnimation.name].enabled = (this.currentFallDownBlend > 0.1f);
			this.anim[this.landAnimation.name].enabled = (this.currentLandBlend > 0.1f);
			this.anim[this.jumpUpAnimation.name].layer = this.layer;
			this.anim[this.fallDownAnimation.name].layer = this.layer;
			this.anim[this.landAnimation.name].layer = this.layer;
			if (this.swimIdle && this.swim)
			{
				this.anim[this.swimIdle.name].enabled = (this.swimIdleBlend.current > 0.1f);
				this.anim[this.swim.name].enabled = (this.swimBlend.current > 0.1f);
				this.anim[this.swimIdle.name].layer = this.layer;
				this.anim[this.swim.name].layer = this.layer;
			}
		}
	}

	public virtual void Update()
	{
		// Re-applies layers and the 0.1 enable thresholds; the 0.05 checks at the end of Update
		// overwrite the enabled flags for this frame.
		this.SetAnims();
		if (!this.anim)
		{
			return;
		}
		float jumpButtonTime = this.jumpSwim.GetJumpButtonTime();
		// Time of the last jump press, which times the swim stroke below.
		float lastJumpTime = this.jumpSwim.GetLastJumpTime();
		if (this.isGrounded.isGrounded)
		{
			this.targetJumpUpBlend = 0;
			this.targetFallDownBlend = 0;
			if (this.swimIdle && this.swim)
			{
				this.swimIdleBlend.target = 0;
				this.swimBlend.target = 0;
			}
			if (!this.lockLand)
			{
				// Target is clamped to 0..1 but current is not, so a hard landing starts above 1
				// and eases down: at -15 with multiplier 1, target 1 and current 15.
				this.targetLandBlend = Mathf.Clamp01(-this.rb.velocity.y * this.landMultiplier);
				this.currentLandBlend = -this.rb.velocity.y * this.landMultiplier;
				this.lockLand = true;
				this.landTime = Time.time;
			}
			else if (Time.time > this.landTime + this.anim[this.landAnimation.name].length - this.blendTime)
			{
				// Fades the land clip once it has run to within blendTime of its end since
				// landTime; with length 0.5 and blendTime 0.1 this starts 0.4 s after touchdown.
				this.targetLandBlend = 0;
			}
		}
		else
		{
			if (this.useFrameGroups)
			{
				this.frameGroups.SetFrame("Right Leg", "Side");
			}
			// Underwater with both swim clips set: the air clips fade out and each jump acts as a
			// swim stroke.
			if (this.swimIdle && this.swim && this.underwater.isUnderwater.current)
			{
				this.targetJumpUpBlend = 0;
				this.targetFallDownBlend = 0;
				// Scrubs the swim clip by hand to the seconds since the last jump, capped at 95%
				// of its length so it holds near the end instead of wrapping; with length 1, at 2
				// s the time is 0.95.
				this.anim[this.swim.name].time = Mathf.Min(Time.time - lastJumpTime, this.anim[this.swim.name].length * 0.95f);
				if (!(Time.time >= lastJumpTime + this.anim[this.swim.name].length))
				{
					this.swimBlend.target = 1;
					this.swimIdleBlend.target = 0;
				}
				else
				{
					this.swimBlend.target = 0;
					this.swimIdleBlend.target = 1;
				}
			}
			else
			{
				if (this.swimIdle && this.swim)
				{
					this.swimIdleBlend.target = 0;
					this.swimBlend.target = 0;
				}
				// blendSpeedCurve maps vertical velocity to the jump-up share and fall takes the
				// rest, so the two targets sum to 1; a curve value of 0.3 gives 0.3 and 0.7.
				this.blendValue = this.blendSpeedCurve.Evaluate(this.rb.velocity.y);
				this.targetJumpUpBlend = this.blendValue;
				this.targetFallDownBlend = 1 - this.blendValue;
				this.lockLand = false;
				this.targetLandBlend = 0;
			}
		}
		// Each stored blend approaches its target in about blendTime seconds.
		this.currentJumpUpBlend = Mathf.SmoothDamp(this.currentJumpUpBlend, this.targetJumpUpBlend, ref this.jumpUpBlendVelocity, this.blendTime);
		this.currentFallDownBlend = Mathf.SmoothDamp(this.currentFallDownBlend, this.targetFallDownBlend, ref this.fallDownBlendVelocity, this.blendTime);
		this.currentLandBlend = Mathf.SmoothDamp(this.currentLandBlend, this.targetLandBlend, ref this.landBlendVelocity, this.blendTime);
		if (this.swimIdle && this.swim)
		{
			this.swimIdleBlend.SmoothDamp();
			this.swimBlend.SmoothDamp();
		}
		// On a ledge with a fall clip, grabLedgeBlendCurve splits weight between hold and fall by
		// vertical velocity; without one, the hold clip takes full weight.
		if (this.jumpSwim.grabbingLedgeLeft.current || this.jumpSwim.grabbingLedgeRight.current)
		{
			if (this.grabLedgeFallAnim)
			{
				this.grabLedgeWeight.target = this.grabLedgeBlendCurve.Evaluate(this.rb.velocity.y);
				this.grabLedgeFallWeight.target = 1f - this.grabLedgeWeight.target;
			}
			else
			{
				this.grabLedgeWeight.target = 1f;
			}
		}
		else
		{
			this.grabLedgeWeight.target = 0;
			this.grabLedgeFallWeight.target = 0;
		}
		this.grabLedgeWeight.Lerp();
		this.grabLedgeFallWeight.Lerp();
		if (this.grabLedgeAnim)
		{
			// Subtracts from the stored blend itself, so the next frame's SmoothDamp starts from
			// the reduced value.
			this.currentJumpUpBlend -= this.grabLedgeWeight.current;
			// Ledge clips use grabLedgelayer and are enabled only above 0.01 weight.
			if (this.grabLedgeWeight.current > 0.01f)
			{
				this.anim[this.grabLedgeAnim.name].enabled = true;
				this.anim[this.grabLedgeAnim.name].layer = this.grabLedgelayer;
				if (this.grabLedgeFallAnim)
				{
					this.anim[this.grabLedgeFallAnim.name].enabled = true;
					this.anim[this.grabLedgeFallAnim.name].layer = this.grabLedgelayer;
				}
			}
			else
			{
				this.anim[this.grabLedgeAnim.name].enabled = false;
				if (this.grabLedgeFallAnim)
				{
					this.anim[this.grabLedgeFallAnim.name].enabled = false;
				}
			}
			this.anim[this.grabLedgeAnim.name].weight = this.grabLedgeWeight.current;
			if (this.grabLedgeFallAnim)
			{
				this.anim[this.grabLedgeFallAnim.name].weight = this.grabLedgeFallWeight.current;
			}
		}
		this.anim[this.jumpUpAnimation.name].weight = this.currentJumpUpBlend;
		this.anim[this.fallDownAnimation.name].weight = this.currentFallDownBlend;
		this.anim[this.landAnimation.name].weight = this.currentLandBlend;
		if (this.swimIdle && this.swim)
		{
			this.anim[this.swimIdle.name].weight = this.swimIdleBlend.current;
			this.anim[this.swim.name].weight = this.swimBlend.current;
		}
		if (this.wallJumpAnim)
		{
			// The wall-jump state's current weight, which this class reads but never sets, is
			// removed from the jump and fall weights.
			this.anim[this.jumpUpAnimation.name].weight = this.anim[this.jumpUpAnimation.name].weight - this.anim[this.wallJumpAnim.name].weight;
			this.anim[this.fallDownAnimation.name].weight = this.anim[this.fallDownAnimation.name].weight - this.anim[this.wallJumpAnim.name].weight;
		}
		// The compress clip is touched only here, and only to zero it.
		if (this.cancelAnimations)
		{
			this.anim[this.jumpUpAnimation.name].weight = 0;
			this.anim[this.fallDownAnimation.name].weight = 0;
			this.anim[this.landAnimation.name].weight = 0;
			if (this.swimIdle && this.swim)
			{
				this.anim[this.swimIdle.name].weight = 0;
				this.anim[this.swim.name].weight = 0;
			}
			if (this.compressAnimation)
			{
				this.anim[this.compressAnimation.name].weight = 0;
			}
		}
		// These flags test the stored blends, not the weights after the wall-jump or cancel
		// adjustments.
		this.anim[this.landAnimation.name].enabled = (this.currentLandBlend > 0.05f);
		this.anim[this.jumpUpAnimation.name].enabled = (this.currentJumpUpBlend > 0.05f);
		this.anim[this.fallDownAnimation.name].enabled = (this.currentFallDownBlend > 0.05f);
		if (this.swimIdle && this.swim)
		{
			this.anim[this.swimIdle.name].enabled = (this.swimIdleBlend.current > 0.05f);
			this.anim[this.swim.name].enabled = (this.swimBlend.current > 0.05f);
		}
	}
}
