/*
 * Raises a rigidbody's drag while it rests on the ground with no input, ramping toward
 * stopDragFriction over applyTime and scaling the ramp down on steep slopes. Otherwise drag goes
 * back to the value read in Start, or the underwater drag when submerged. It also cuts gravity
 * holdDelay after HoldItem, forces a one-frame drag burst, and applies a timed angular drag
 * override.
 */
using UnityEngine;

[System.Serializable]
public class StopFrictionDrag : MonoBehaviour
{

public float defaultDrag;
public bool autoFind = true;
public Rigidbody rb;
public p isGroundedScript;
public bool isGrounded;
public float slopeAngle;
public float minSpeed = 0.5f;
public float minAngularVel = 3.0f;
public float stopDragFriction = 50;
public float applyTime = 1.0f;
public float stopTime;
public ControllerInput controllerInputScript;
public float currentDragFriction;
public float currentAngularDragFriction;
AnimationCurve slopeAngleCurve;
public float reduceFrictionAngleStart = 10;
public float reduceFrictionAngleEnd = 50;
public UnderWater underWaterScript;
public bool applyAngularDrag;
public float defaulAngularDrag;
public float stopAngularDragFriction = 5.0f;

public bool dragThisFrame;

public float setAngleDragUntil;
public float angleDrag;
private bool angleDragActive;

[Space(30)]
public bool holdItem;
public float startTime;
public float holdDelay = 0.5f;
public bool restoreGrav;

public virtual void HoldItem(){
	holdItem = true;
}

public virtual void Start (){
	startTime = Time.time;

	// The factor is 1 up to reduceFrictionAngleStart and 0 at reduceFrictionAngleEnd; keys use the
	// values read here, so later changes have no effect.
	slopeAngleCurve = new AnimationCurve();
	slopeAngleCurve.AddKey(0, 1);
	slopeAngleCurve.AddKey(reduceFrictionAngleStart, 1);
	slopeAngleCurve.AddKey(reduceFrictionAngleEnd, 0);

	if(autoFind){
		isGroundedScript = (p) GetComponentInChildren(typeof(p));
		controllerInputScript = (ControllerInput) GetComponentInChildren(typeof(ControllerInput));
		underWaterScript = (UnderWater) GetComponentInChildren(typeof(UnderWater));
		rb = GetComponent<Rigidbody>();

		if(transform.parent != null){
			// Components missing on this object are searched for under the parent.
			if(isGroundedScript == null) isGroundedScript = (p) transform.parent.gameObject.GetComponentInChildren(typeof(p));
			if(controllerInputScript == null) controllerInputScript = (ControllerInput) transform.parent.gameObject.GetComponentInChildren(typeof(ControllerInput));
			if(underWaterScript == null) underWaterScript = (UnderWater) transform.parent.gameObject.GetComponentInChildren(typeof(UnderWater));
			if(rb == null) rb = transform.parent.GetComponent<Rigidbody>();
		}
	}

	// Captured once, so later changes to the body's drag are not picked up as the default.
	defaultDrag = rb.drag;
	defaulAngularDrag = rb.angularDrag;
}

public virtual void LateUpdate (){
	if(holdItem){
		if(Time.time > startTime + holdDelay){
			holdItem = false;
			rb.useGravity = false;
			rb.velocity = Vector3.zero;
			restoreGrav = true;
		}
	}

	isGrounded = isGroundedScript.IsGrounded();
	slopeAngle = isGroundedScript.slopeAngle;

	var targetMoving = false;
	if(controllerInputScript != null)
		if((Mathf.Abs(controllerInputScript.inputAxis.current.x) > 0.1f) || (controllerInputScript.inputButtonB.pressed)){
			targetMoving = true;
			stopTime = 0;
		}

	if(isGrounded && (rb.velocity.magnitude < minSpeed) && (rb.angularVelocity.magnitude < minAngularVel) && (!targetMoving)){
		stopTime = stopTime + Time.deltaTime;
		// Example: after 0.5 seconds with applyTime 1, stopDragFriction 50 and a flat slope, drag
		// is 25; it caps at 50 after one second.
		currentDragFriction = Mathf.Min(stopDragFriction, stopTime / Mathf.Max(applyTime, 0.01f) * stopDragFriction * slopeAngleCurve.Evaluate(Mathf.Abs(slopeAngle)));
		rb.drag = currentDragFriction;
		if(applyAngularDrag){
			currentAngularDragFriction = Mathf.Min(stopAngularDragFriction, stopTime / Mathf.Max(applyTime, 0.01f) * stopAngularDragFriction * slopeAngleCurve.Evaluate(Mathf.Abs(slopeAngle)));
			rb.angularDrag = currentAngularDragFriction;
		}
	} else {
		if(underWaterScript != null && underWaterScript.isUnderwater.current){
			rb.drag = underWaterScript.waterDrag;
			if (underWaterScript.waterAngularDrag > defaulAngularDrag)
				rb.angularDrag = underWaterScript.waterAngularDrag;
		} else {
			rb.drag = defaultDrag;
			if(applyAngularDrag)
				rb.angularDrag = defaulAngularDrag;
		}
		stopTime = 0;
		if(restoreGrav)
			rb.useGravity = true;
	}

	// Runs after the branches above, so dragThisFrame wins for one frame.
	if(dragThisFrame){
		rb.drag = stopDragFriction;
		dragThisFrame = false;
	}

	// angleDragActive makes the angular drag reset to default happen once, when the timer expires.
	if(Time.time < setAngleDragUntil){
		rb.angularDrag = angleDrag;
		angleDragActive = true;
	} else if(angleDragActive){
		angleDragActive = false;
		rb.angularDrag = defaulAngularDrag;
	}
}

public virtual void BreakDrag(){
	stopTime = 0;
	rb.drag = defaultDrag;
	rb.angularDrag = defaulAngularDrag;
}

public virtual void OnDisable(){
	if(rb != null)
		rb.drag = defaultDrag;
}

}
