/*
 * Sways an object with a spring and damper. masterValue, clamped to -1 to 1, picks a target
 * position offset scaled from negativeOffset or positiveOffset. Each physics step, a velocity
 * pulls the current offset toward that target and is damped, and the offset is added to the
 * position. The vertical change in that velocity sets a target tilt about Z, which SmoothDamp
 * follows. GetCurrentRotation exposes the tilt, and Dandelion reads it. The required
 * DefaultTransformFixedUpdate also rewrites position and rotation in its own FixedUpdate.
 */
using UnityEngine;

[RequireComponent( typeof( DefaultTransformFixedUpdate ) )]
public class GrassFlow : MonoBehaviour {

	public float masterValue = 0;

	public Vector3 positiveOffset;
	public Vector3 negativeOffset;
	public float positiveRotation;
	public float negativeRotation;

	public float damp;
	public float springForce;

	public float randomizeDamp;
	public float randomizeSpringForce;

	/// <summary>
	/// Spring state, updated every physics step.
	/// </summary>
	public Vector3 currentPositionOffset;
	public Vector3 targetPositionOffset;
	public Vector3 positionOffsetVelocity;
	public Vector3 positionOffsetAcceleration;
	public Vector3 previousPositionOffsetVelocity;

	public float currentRotationOffset;
	public float targetRotationOffset;
	public float rotationOffsetVelocity;
   
	public Vector3 defaultPosition;
	public Quaternion defaultRotaiton;

	
	
	public GrassFlow()
	{
		damp = 5f;
		springForce =2f;
		randomizeDamp = 1f;
		randomizeSpringForce =0.3f;
	}
	
	void Start ()
	{
		// Spreads each instance's values by up to half the random range either way. For example,
		// damp 5 with randomizeDamp 1 lands between 4.5 and 5.5.
		damp += Random.Range(-randomizeDamp * 0.5f, randomizeDamp*0.5f);
		springForce += Random.Range(-randomizeSpringForce * 0.5f, randomizeSpringForce*0.5f);

	}
	
	void FixedUpdate () {
		// Computed from last step's velocity before this step changes it.
		positionOffsetAcceleration = (positionOffsetVelocity - previousPositionOffsetVelocity)/Time.deltaTime;
		previousPositionOffsetVelocity = positionOffsetVelocity;

		if(masterValue>0)
			targetPositionOffset = positiveOffset * Mathf.Clamp01(masterValue); 
		else
			targetPositionOffset = negativeOffset * Mathf.Clamp01(-masterValue);

		// The tilt scales with vertical acceleration up to magnitude 1. For example, 0.4 gives 40
		// percent of positiveRotation, and 3 gives all of it.
		if(positionOffsetAcceleration.y>0)
			targetRotationOffset = positiveRotation * Mathf.Clamp01(positionOffsetAcceleration.y); 
		else
			targetRotationOffset = negativeRotation * Mathf.Clamp01(-positionOffsetAcceleration.y);

		// The spring pull grows with distance from the target.
		positionOffsetVelocity += (targetPositionOffset - currentPositionOffset) * Time.deltaTime * springForce;

		// With a 0.02 step and damp 5, about 10 percent of the velocity is removed each step.
		positionOffsetVelocity = Vector3.Lerp(positionOffsetVelocity, Vector3.zero, Time.deltaTime * damp);

		// Velocity is added without a time factor, so it acts as a displacement per step.
		currentPositionOffset += positionOffsetVelocity;
		transform.position =  transform.position + new Vector3(currentPositionOffset.x,currentPositionOffset.y,currentPositionOffset.z);
		currentRotationOffset = Mathf.SmoothDamp(currentRotationOffset, targetRotationOffset, ref rotationOffsetVelocity, 0.02f); 
		// The rotation is applied again every step, by currentRotationOffset degrees about world Z
		// through the object's own position.
		transform.RotateAround(transform.position, Vector3.forward, currentRotationOffset);	

	}

	public float GetCurrentRotation(){ return currentRotationOffset; }


}
