/*
 * Tilts a character to match the slope reported by a p component. Each frame the target angle is
 * the slope times groundBias, or zero when not grounded or before setZeroUntil, clamped to
 * ±maxAngle, plus angleOffset. The result goes either to a MaintainAngle as its negated
 * defaultAngle or, with SmoothDamp, into a rotation about the character's local z axis.
 */
using UnityEngine;

[System.Serializable]
public class GroundAngle : MonoBehaviour
{

public Transform character;
public p isGrounded;
public float groundBias = 0.8f;

[Space(20)]
public float maxAngle = 60.0f;
public float currentAngle;
public float smoothTime = 0.2f;
public float angleVelocity;
[Space(20)]
public float deltaAngle;
public float targetAngle;
[Space(20)]
public float setZeroUntil;
[Space(20)]
public float angleOffset;
[Space(20)]
public MaintainAngle useMantAngle;

public virtual void Start (){
	if(transform.parent == null){
		isGrounded = GetComponentInChildren<p>();
		character = this.transform;
	}else{
		isGrounded = transform.parent.GetComponentInChildren<p>();
		character = transform.parent;
	}
}

public virtual void Update (){
	if(isGrounded.isGrounded){
		deltaAngle = isGrounded.slopeAngle;
		// Example: a 20 degree slope with the default bias 0.8 gives a target of 16 before
		// clamping.
		targetAngle = deltaAngle * groundBias;
	}else{
		targetAngle = 0;
	}
	targetAngle = Mathf.Clamp(targetAngle, -maxAngle, maxAngle);

	if(Time.time < setZeroUntil)
		targetAngle = 0;
	
	targetAngle += angleOffset;
	
	if(useMantAngle != null)
		useMantAngle.defaultAngle = -targetAngle;
	else{
		currentAngle = Mathf.SmoothDamp(currentAngle, targetAngle, ref angleVelocity, smoothTime);
		character.RotateAround (character.position, character.TransformDirection(0.0f,0.0f,1.0f), currentAngle);
	}
}

}
