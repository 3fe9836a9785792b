/*
 * Adds secondary sway to a bone from the velocity that a TransformSpeedInfo reports. Vertical and
 * horizontal velocity pick the position offsets. The acceleration of the offset's own velocity
 * picks the rotation offsets. A decaying wind value adds a sine wobble. Position follows its
 * target through a spring with damping, rotation follows through Mathf.SmoothDamp, and both are
 * added on top of the current pose in each LateUpdate.
 */
using UnityEngine;

[System.Serializable]
public class SecondaryAnimationBone : MonoBehaviour
{

public Vector3 verticalPositiveOffset;
public Vector3 verticalNegativeOffset;
public float verticalPositiveRotation;
public float verticalNegativeRotation;
public Vector3 horizontalPositiveOffset;
public Vector3 horizontalNegativeOffset;
public float horizontalPositiveRotation;
public float horizontalNegativeRotation;
public float damp= 5f;
public float springForce= 2f;
private float horizontalBias;
private Vector3 currentPositionOffset;
private Vector3 targetPositionOffset;
private Vector3 positionOffsetVelocity;
private Vector3 positionOffsetAcceleration;
private Vector3 previousPositionOffsetVelocity;
private float currentRotationOffset;
private float targetRotationOffset;
private float rotationOffsetVelocity;
public TransformSpeedInfo bone;
private Vector3 defaultPosition;
private Quaternion defaultRotaiton;
private SideMovement sideMovementScript;
private int side;
public bool useRoot = true;
public Transform charRoot;

public float wind;
public float windPower = 100;
public float windSpeed=10;
public float windSettle=0.2f;

public virtual void  Start (){
	
    if (useRoot)
        charRoot = transform.root;
	// charRoot must be set, from the root or in the inspector, before this lookup. Without a
	// SideMovement, side stays 0, which zeroes the x offset and always takes the negative
	// horizontal branch.
	sideMovementScript = charRoot.GetComponent<SideMovement>();
}

public virtual void  LateUpdate (){
	if (sideMovementScript != null)
		side = sideMovementScript.currentSide;
	
	// When delta time is zero, the division is skipped and the previous acceleration is kept.
	if (Time.deltaTime > 0f)
		positionOffsetAcceleration = (positionOffsetVelocity-previousPositionOffsetVelocity) / Time.deltaTime;
	previousPositionOffsetVelocity = positionOffsetVelocity;
	// Each vertical offset is scaled by the speed clamped to 0..1, so any speed above 1 gives the
	// full offset.
	var yVel = bone.GetVelocity().y;
	if (yVel >0)
		targetPositionOffset = verticalPositiveOffset * Mathf.Clamp01(yVel);
	else
		targetPositionOffset = verticalNegativeOffset * Mathf.Clamp01(-yVel);
	
	if (positionOffsetAcceleration.y >0)
		targetRotationOffset = verticalPositiveRotation * Mathf.Clamp01(positionOffsetAcceleration.y);
	else
		targetRotationOffset = verticalNegativeRotation * Mathf.Clamp01(-positionOffsetAcceleration.y);
	
	// Example: a horizontal speed of 5 gives a bias of 0.5. A speed of 10 or more makes the
	// horizontal offset replace the vertical one entirely.
	horizontalBias = Mathf.Clamp(
								Mathf.Abs(bone.GetVelocity().x) * 0.1f, 0f , 1f);
	
	// Multiplying by side compares the motion with the side value, so motion along it and against
	// it choose different offsets.
	if (bone.GetVelocity().x * side > 0)
		targetPositionOffset = Vector3.Lerp(targetPositionOffset,  horizontalPositiveOffset * Mathf.Clamp01(Mathf.Abs(bone.GetVelocity().x)), horizontalBias);
	else
		targetPositionOffset = Vector3.Lerp(targetPositionOffset, horizontalNegativeOffset * Mathf.Clamp01(Mathf.Abs(bone.GetVelocity().x)), horizontalBias);
	
	// Negative x acceleration selects the positive horizontal rotation; anything else selects the
	// negative one.
	if (positionOffsetAcceleration.x < 0)
		targetRotationOffset = Mathf.Lerp(targetRotationOffset , horizontalPositiveRotation * Mathf.Clamp01(Mathf.Abs(positionOffsetAcceleration.x)), horizontalBias);
	else
		targetRotationOffset = Mathf.Lerp(targetRotationOffset , horizontalNegativeRotation * Mathf.Clamp01(Mathf.Abs(positionOffsetAcceleration.x)), horizontalBias);
	
	// Adding the position x and y to the phase puts bones at different places out of step; wind
	// scales the amplitude.
	var tempWind = Mathf.Sin(Time.time * windSpeed + transform.position.x*2 
		+ transform.position.y*2) * windPower * wind;
	
	targetRotationOffset += tempWind;
	
	// Wind falls linearly toward 0 at windSettle per second. With the default 0.2, a wind of 1
	// fades out in 5 seconds.
	wind = Mathf.MoveTowards(wind, 0 ,Time.deltaTime * windSettle);

	// The spring adds acceleration toward the target, and the Lerp toward zero damps it. Both
	// scale with delta time, so with damp 5, any frame of 0.2 s or longer zeroes the velocity.
	positionOffsetVelocity += 
					( targetPositionOffset 
					- currentPositionOffset)
					* Time.deltaTime
					* springForce;
	
	positionOffsetVelocity = Vector3.Lerp(positionOffsetVelocity, 
											Vector3.zero, 
											Time.deltaTime * damp);
											
	currentPositionOffset += positionOffsetVelocity;
	
	// Only the x offset is multiplied by side.
	transform.position += new Vector3(currentPositionOffset.x * side , currentPositionOffset.y , currentPositionOffset.z);
	
	// SmoothDamp uses a fixed smoothing time of 0.1 s, and a NaN result skips the rotation.
	currentRotationOffset =
	Mathf.SmoothDamp(currentRotationOffset,
		targetRotationOffset, 
		 ref rotationOffsetVelocity , 0.1f);
	
	if (!float.IsNaN(currentRotationOffset))
		transform.RotateAround( transform.position , Vector3.forward, currentRotationOffset);
}

}
