/*
 * Turns horizontal input into a run force on the character's rigidbody every physics step.
 * FixedUpdate builds runForce from how far the speed is below a smoothed target, scales it down
 * for blocking, slope, water, skidding and air, and pushes along the character's X axis. Stair
 * zones add friction and force between steps, and FixedUpdate clears both at its end. LateUpdate
 * mirrors flipMesh to match currentSide.
 */
using UnityEngine;

[System.Serializable]
public class SideMovement : MonoBehaviour {
	public bool autoFindComponents = true;
	public Rigidbody characterRigidbody;
	public p isGrounded;
	public ControllerInput input;
	public SideDetection sideDetection;

	public ForceFriction forceFrictionScript;
	public UnderWater underWaterScript;
	public Animation animComp;
	[Space(30)]
	public bool isRunning;
	[System.NonSerialized]
	public static int left = -1;
	[System.NonSerialized]
	public static int right = 1;
	public float maxRunForce = 200;
	public float maxRunForce_StairAdd;
	public float targetRunSpeed = 7f;
	public float runForce;
	public Vector3 forceVector;
	
	[Space(30)]
	public AnimationCurve runForceSlopeCurve;
	public float horizontalRunForce = 1;
	public float lowSlopeRunForce = 1;
	public float highSlopeRunForce = 0.1f;
	public float lowSlope = 40;
	public float highSlope = 60;
	public float slopeMultiplier = 0.7f;
	
	[Space(30)]
	public float runForceVelocityAdjust;
	public float charVel;
	public FloatLerp smoothRunSpeed;
	public float runAcceleration = 2;
	public float waterRunAcceleration = 0.2f;
	public float minRunSpeed = 3f;

	[Space(30)]
	public int currentSide = 1;
	
	[Space(30)]
	public Transform flipMesh;
	public float lastFlipTime;
	[System.NonSerialized]
	public static float maxFlipSpeed = 1f;
	public float flipDelay;
	public float currentHorizontalScale;
	
	[Space(30)]
	public float airMul = 0.4f;
	public float waterMultiplier = 0.3f;


	[Space(30)]
	public float skidRunForceMultiplier = 0.2f;
	public float skidFriction = 3f;
	public float skidVelocity = 0.5f;
	public bool skidThisFrame;

	public float forceSkidUntil;

	[Space(30)]
	public float stairAddFriction;
	public float standFriction = 9f;
	public float runFriction = 4f;
	public float waterHorizontalDrag = 5;

	[Space(30)]
	public float blockMultiplier = 0.1f;
	public float blockFriction = 3f;
	public bool isPushing;
	public bool forcePushThisFrame;

	[Space(30)]
	public float disableMovementUntil;
	public bool disableMovementAtLevelStart; 
	public float disableMovementUntil_LevelStart = 1f;

	[Space(30)]
	public Vector3 characterXAxis;

	[Space(30)]
	public AnimationClip[] disablingAnimations;
	public float disablingWeightCombined;
	public float maxWeightAllowed = 0.2f;
	

	[Space(30)]
	public bool debug;

	public virtual void SetStandFric (float newFric) {standFriction = newFric;}
	
	/// <summary>
	/// A later call replaces the end time rather than extending it.
	/// </summary>
	public virtual void DisableMovementFor (float duration) {disableMovementUntil = Time.time + duration;}
	
	/// <summary>
	/// Only empty references are filled, from the parent's hierarchy. The slope curve is built from
	/// the field values at this moment, so later edits to them are not picked up.
	/// </summary>
	public virtual void Start () {
		if (autoFindComponents && transform.parent != null) {
		if (animComp == null) animComp = transform.parent.GetComponentInChildren<Animation>();
		if (isGrounded == null) isGrounded = (p)transform.parent.gameObject.GetComponentInChildren(typeof(p));
		if (sideDetection == null)  sideDetection = (SideDetection)transform.parent.gameObject.GetComponentInChildren(typeof(SideDetection));
		if (forceFrictionScript == null) forceFrictionScript = (ForceFriction)transform.parent.gameObject.GetComponentInChildren(typeof(ForceFriction));
		if (underWaterScript == null) underWaterScript = (UnderWater)transform.parent.gameObject.GetComponentInChildren(typeof(UnderWater));
		if (input == null)  input = (ControllerInput)transform.parent.gameObject.GetComponentInChildren(typeof(ControllerInput));
		if (characterRigidbody == null)  characterRigidbody = (Rigidbody)transform.parent.gameObject.GetComponentInChildren(typeof(Rigidbody));
		if (flipMesh == null) flipMesh = transform.parent;
		}
		runForceSlopeCurve = new AnimationCurve(new Keyframe(0f, horizontalRunForce), new Keyframe(lowSlope, lowSlopeRunForce), new Keyframe(highSlope, highSlopeRunForce));
		runForceSlopeCurve = AnimationCurveUtility.SetLinear(runForceSlopeCurve);
		currentHorizontalScale = 1;
		transform.parent.gameObject.AddComponent<ColDisableMovement>();
		
		// Zones whose Start already ran refresh their lists so they include this instance.
		StairAddFriction_GetSideMovs();
		
	}

	public virtual void StairAddFriction_GetSideMovs () {
		SideMovement_StairAddFriction[] scripts = FindObjectsOfType<SideMovement_StairAddFriction>();
		for (int i = 0; i < scripts.Length; i++) scripts[i].GetSideMovs();
	}

	public virtual void SetAnimComp (Animation newAnimComp) {
		animComp = newAnimComp;
	}

	public virtual void FixedUpdate () {
		charVel = characterRigidbody.velocity.magnitude;
		// Share of the target speed still missing: current 7 and speed 5 give (7 - 5) / 7 ≈ 0.29;
		// at or above the target it is 0.
		runForceVelocityAdjust = Mathf.Max(smoothRunSpeed.current - charVel, 0f) / smoothRunSpeed.current;
	
		if (disableMovementAtLevelStart) {
			disableMovementAtLevelStart = false;
			DisableMovementFor(disableMovementUntil_LevelStart);
		}
		
		skidThisFrame = false;
		isRunning = false;
		forceFrictionScript.friction = standFriction + stairAddFriction;
		// A direction change spends one step flipping currentSide and resetting the smoothed
		// speed; force is built only once input agrees with the side. Max 200 and adjust 0.29 give
		// 58.
		if (Mathf.Abs(input.inputAxis.current.x) > 0.1f && Time.time > disableMovementUntil) {
		if (Mathf.Sign(input.inputAxis.current.x) != currentSide) {
			currentSide *= -1;
			smoothRunSpeed.current = minRunSpeed;
		}
		else {
			isRunning = true;
			runForce = (maxRunForce + maxRunForce_StairAdd) * runForceVelocityAdjust;
		}
		}
		else runForce = 0;
		
		if (isRunning) smoothRunSpeed.target = targetRunSpeed;
		else smoothRunSpeed.target = minRunSpeed;
		
		// Keeps its slope tilt only while grounded and running; otherwise y is zeroed, so the push
		// is horizontal.
		characterXAxis = transform.right;
		characterXAxis.z = 0;
		characterXAxis.Normalize();
		
		if (isGrounded.isGrounded && isRunning) {
			// The step skids, with less force and skidFriction, only when velocity x shares
			// currentSide's sign and is at least skidVelocity.
			if (Mathf.Sign(characterRigidbody.velocity.x) != Mathf.Sign(currentSide) || Mathf.Abs(characterRigidbody.velocity.x) < skidVelocity) forceFrictionScript.friction = runFriction + stairAddFriction;
			else ApplySkid();
		}
		else characterXAxis.y = 0;
		
		if (Time.time < forceSkidUntil) ApplySkid();
		
		
		isPushing = false;
		// One-shot: sets isPushing for a single step and is cleared here.
		if (forcePushThisFrame) isPushing = true;
		forcePushThisFrame = false;
		if (sideDetection.IsLeftSideBlocked() && currentSide == left
			|| sideDetection.IsRightSideBlocked() && currentSide == right) {
			runForce *= blockMultiplier;
			if (HasInput()) isPushing = true;
		}
		
		// Linear keys: with defaults a 50 degree slope is halfway from 40 (1) to 60 (0.1), giving
		// 0.55.
		if (isGrounded.isGrounded) runForce *= runForceSlopeCurve.Evaluate(Mathf.Abs(isGrounded.slopeAngle));
		if (underWaterScript != null && underWaterScript.isUnderwater.current) runForce *= waterMultiplier;
		
		if (underWaterScript != null && underWaterScript.isUnderwater.current) smoothRunSpeed.speed = waterRunAcceleration;
		else smoothRunSpeed.speed = runAcceleration;
		smoothRunSpeed.Lerp();
		
		disablingWeightCombined = 0;
		if (animComp != null) for (int i = 0; i < disablingAnimations.Length; i++) disablingWeightCombined += animComp[disablingAnimations[i].name].weight;
		
		if (sideDetection.AreLeftFeetBlocked() && runForce > 0  || sideDetection.AreRightFeetBlocked() && runForce < 0) runForce *= slopeMultiplier;
		if (sideDetection.IsLeftSideBlocked() && runForce > 0  || sideDetection.IsRightSideBlocked() && runForce < 0) runForce *= slopeMultiplier;

		

		// No force at all while the listed clips weigh maxWeightAllowed or more; after the clamp
		// the push direction comes only from -currentSide.
		if (disablingWeightCombined < maxWeightAllowed) {
			runForce = Mathf.Clamp(runForce, 0f, maxRunForce + maxRunForce_StairAdd);
			if (!isGrounded.isGrounded) runForce *= airMul;
			forceVector = characterXAxis * runForce * -currentSide;
			if (!float.IsNaN(forceVector.x)) characterRigidbody.AddForce(forceVector);
			if (debug) DebugUtility.DrawArrow(transform.position, forceVector*0.2f);
		}
		

		
		
		if (underWaterScript != null && underWaterScript.isUnderwater.current) {
		// Airborne in water, a force opposite and proportional to velocity x damps horizontal
		// drift.
		if (!isGrounded.isGrounded) characterRigidbody.AddForce(Vector3.right * -characterRigidbody.velocity.x * waterHorizontalDrag);
		}
		
		// Stair zones add these again in Update; clearing here keeps each addition to the next
		// physics step.
		stairAddFriction = 0;
		maxRunForce_StairAdd = 0;
	}
	

	public virtual void LateUpdate () {
		// Flip
		if (Time.time > lastFlipTime + flipDelay) {
			currentHorizontalScale = Mathf.Sign(currentSide);
			lastFlipTime = Time.time;
		}
		flipMesh.localScale = new Vector3(Mathf.Abs(flipMesh.localScale.x) * currentHorizontalScale, flipMesh.localScale.y, flipMesh.localScale.z);
		// ~ Flip
	}
	
	/// <summary>
	/// Mathf.Sign treats 0 as positive, so at rest with currentSide 1 this is false.
	/// </summary>
	public virtual bool SideMatchVelocity () {
		bool matchVelocity = true;
		if (currentSide == Mathf.Sign(characterRigidbody.velocity.x)) matchVelocity = false;
		return matchVelocity;
	}
	
	public virtual bool SkidThisFrame () {
		return skidThisFrame;
	}

	public virtual bool IsPushing () {
		return isPushing;
	}

	/// <summary>
	/// Stricter than the 0.1 run threshold: only input beyond 0.9 counts toward pushing.
	/// </summary>
	public virtual bool HasInput () {
		bool hasInput = true;
			if (Mathf.Abs(input.inputAxis.current.x) > 0.9f == false) hasInput = false;
		return hasInput;
	}
	
	public virtual void ApplySkid () {
		skidThisFrame = true;
		runForce *= skidRunForceMultiplier;
		forceFrictionScript.friction = skidFriction + stairAddFriction;
	}
}
