/*
 * Plays a look-up clip on the parent's Animation while the character is nearly still with upward
 * input, or whenever forceLookUp is set. Start finds the sibling components through the parent.
 * Each Update advances the weight lerp and the toggle, then sets lookingUp. On its rising and
 * falling edges, it retargets the clip weight and switches the neck's RotationInertia off or back
 * on. The clip's enabled flag, layer and weight are reapplied every frame.
 */
using System;

[Serializable]
public class LookUp : UnityEngine.MonoBehaviour
{
	public UnityEngine.AnimationClip lookUpAnimationClip;
	public FloatLerp lookUpAnimClipWeight;
	public int layer = 1;
	public ToggleBoolean lookingUp;
	public SideMovement sideMovement;
	public JumpSwim jumpSwim;
	public ControllerInput controller;
	public p isGrounded;
	public UnityEngine.Animation animationComponent;
	public UnityEngine.Rigidbody charRB;
	public float maxVelocity = 0.3f;
	public RotationInertia neckRotationInertia;
	public string neckName = "Neck";
	public float disableUntil;
	public bool forceLookUp;
	public virtual void  Start()
	{
		this.sideMovement = ((SideMovement) this.transform.parent.gameObject.GetComponentInChildren(typeof(SideMovement)));
		this.jumpSwim = ((JumpSwim) this.transform.parent.gameObject.GetComponentInChildren(typeof(JumpSwim)));
		this.controller = ((ControllerInput) this.transform.parent.gameObject.GetComponentInChildren(typeof(ControllerInput)));
		this.isGrounded = ((p) this.transform.parent.gameObject.GetComponentInChildren(typeof(p)));
		this.animationComponent = this.transform.parent.gameObject.GetComponent<UnityEngine.Animation>();
		this.charRB = this.transform.parent.gameObject.GetComponent<UnityEngine.Rigidbody>();
		// The neck is the first RotationInertia whose object name equals neckName exactly; with no
		// match, the neck steps are skipped.
		RotationInertia[] neckRotationInertias = this.transform.parent.gameObject.GetComponentsInChildren<RotationInertia>();
		for (int a = 0; a < neckRotationInertias.Length; a++)
		{
			if (neckRotationInertias[a].gameObject.name == this.neckName)
			{
				this.neckRotationInertia = neckRotationInertias[a];
				break;
			}
		}
	}

	public virtual    void  Update()
	{
		this.lookUpAnimClipWeight.Lerp();
		this.lookingUp.Update();
		// Requires Time.time past disableUntil, the p component's isGrounded flag, rigidbody speed
		// under maxVelocity (0.3 by default) and input y above 0.5; forceLookUp overrides all of
		// them.
		if ((!(UnityEngine.Time.time <= this.disableUntil) && this.isGrounded.isGrounded && (!(this.charRB.velocity.magnitude >= this.maxVelocity) && this.controller.inputAxis.current.y > 0.5f)) || this.forceLookUp)
		{
			this.lookingUp.current = true;
		}
		else
		{
			this.lookingUp.current = false;
		}
		if (this.lookingUp.toggledTrue)
		{
			this.lookUpAnimClipWeight.target = 1;
			if (this.neckRotationInertia != null)
			{
				this.neckRotationInertia.enabled = false;
			}
		}
		if (this.lookingUp.toggledFalse)
		{
			this.lookUpAnimClipWeight.target = 0;
			if (this.neckRotationInertia != null)
			{
				this.neckRotationInertia.enabled = true;
			}
		}
		// Reapplied every frame, so the clip's state is reset to these values on each Update.
		this.animationComponent[this.lookUpAnimationClip.name].enabled = true;
		this.animationComponent[this.lookUpAnimationClip.name].layer = this.layer;
		this.animationComponent[this.lookUpAnimationClip.name].weight = this.lookUpAnimClipWeight.current;
	}
}
