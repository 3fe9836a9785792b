/*
 * Tilts the object from device gyro rotation. Each FixedUpdate adds the gyro rate into horizontal,
 * vertical and roll angles. It then pulls each angle back toward zero, harder the closer it is to
 * its limit, clamps it, and applies it with RotateAround. RotateAround turns the transform further
 * each step rather than setting an absolute pose. With dependOnDefaultPositionScript set, nothing
 * happens while the DefaultTransformFixedUpdate component on this object is disabled.
 */
using UnityEngine;

[System.Serializable]
public class PerspectiveEffect : MonoBehaviour {

	public float centerZ;
	public float centerY;
	public float hRotation;
	public float vRotation;
	public float roll;
	public float maxRotation;
	public float maxRoll;
	public float settleSpeed;
	public float curve;
	public float sensitivity;
	public bool dependOnDefaultPositionScript;
	public DefaultTransformFixedUpdate defaultPositionScript;
	public virtual void  Start (){
		// The gyroscope must be enabled before rotationRate returns readings.
		Input.gyro.enabled = true;
		defaultPositionScript = GetComponent(typeof(DefaultTransformFixedUpdate)) as DefaultTransformFixedUpdate;
	}
	public virtual void  FixedUpdate ()
	{
		if(dependOnDefaultPositionScript && !defaultPositionScript.enabled)
			return;
		
		// rotationRate is in radians per second; Rad2Deg turns it into degrees, and curve bends
		// small against large motions while keeping the sign.
		hRotation += Mathf.Pow(Mathf.Abs(Input.gyro.rotationRate.y) * Time.deltaTime * Mathf.Rad2Deg, curve) * Mathf.Sign(Input.gyro.rotationRate.y) * sensitivity;
		vRotation += Mathf.Pow(Mathf.Abs(Input.gyro.rotationRate.x) * Time.deltaTime * Mathf.Rad2Deg, curve) * Mathf.Sign(Input.gyro.rotationRate.x) * sensitivity;
		// Roll uses the raw rate at half strength, with no curve or sensitivity.
		roll += Input.gyro.rotationRate.z * Time.deltaTime * Mathf.Rad2Deg * 0.5f;
		
		// The lerp factor equals dt*settleSpeed*|angle|/max, so settling is zero at rest and
		// strongest at the limit. For example, max 10, angle 5, settleSpeed 4 and dt 0.02 give
		// 0.04.
		hRotation = Mathf.Lerp(hRotation, 0, Time.deltaTime * settleSpeed * (1 - (maxRotation - Mathf.Abs(hRotation)) / maxRotation));
		vRotation = Mathf.Lerp(vRotation, 0, Time.deltaTime * settleSpeed * (1 - (maxRotation - Mathf.Abs(vRotation)) / maxRotation));
		roll = Mathf.Lerp(roll, 0, Time.deltaTime * settleSpeed * (1 - (maxRoll - Mathf.Abs(roll)) / maxRoll));
		
		hRotation = Mathf.Clamp(hRotation, -maxRotation, maxRotation);
		vRotation = Mathf.Clamp(vRotation, -maxRotation, maxRotation);
		roll = Mathf.Clamp(roll, -maxRoll, maxRoll);
		
		// Each pivot keeps the current x and y and takes centerZ, or centerY, as its z.
		transform.RotateAround(new Vector3(transform.position.x, transform.position.y, centerZ), Vector3.up, -hRotation);
		transform.RotateAround(new Vector3(transform.position.x, transform.position.y, centerY), Vector3.right, vRotation);
		transform.RotateAround(transform.position, transform.forward, roll);
	}
	
	public virtual void  OnGUI (){}
}
