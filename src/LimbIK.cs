/*
 * Bends a two-bone arm about the world Z axis in LateUpdate, after animation has posed it, so its
 * end reaches target. It also pulls the clavicle a short step toward the target. The result is
 * blended with the animated pose by transition, where 0 keeps the pose and 1 is full IK.
 */
using System;
using UnityEngine;

[Serializable]
public class LimbIK : MonoBehaviour
{
	public Transform upperArm;

	public bool useCurrentAsUpperArm = true;

	public Transform forearm;

	public bool useChildAsForearm = true;

	public Transform clavicle;

	public bool useParentAsClavicle = true;

	public Transform target;

	public Vector3 zeroRotation;

	public float offsetZ;

	public float offsetAngle = 180f;

	public float transition;

	public float clavicleOffsetMultiplier = 0.1f;

	public float upperArmAngleMultiplier = 1f;

	public float forearmAngleMultiplier = 1f;

	public virtual void Start()
	{
		if (this.useCurrentAsUpperArm)
		{
			this.upperArm = this.transform;
		}
		if (this.useChildAsForearm)
		{
			// GetChild(0) throws when this transform has no children.
			this.forearm = this.transform.GetChild(0);
		}
		if (this.useParentAsClavicle)
		{
			this.clavicle = this.transform.parent;
		}
	}

	public virtual void LateUpdate()
	{
		if (!this.target)
		{
			return;
		}
		this.transition = Mathf.Clamp01(this.transition);
		Quaternion startUpperArmRotation = this.upperArm.rotation;
		Quaternion startForearmRotation = this.forearm.rotation;
		Vector3 startClaviclePosition = this.clavicle.position;
		float shiftedZ = this.upperArm.position.z + this.offsetZ * this.transition;
		Vector3 upperArmPosition = this.upperArm.position;
		upperArmPosition.z = shiftedZ;
		this.upperArm.position = upperArmPosition;
		float targetDistance = Vector3.Distance(this.upperArm.position, this.target.position);
		// Clavicle step grows with the fifth root of distance: at distance 32, 2 × 0.1 = 0.2
		// units.
		float clavicleOffset = Mathf.Pow(targetDistance, 0.2f) * this.clavicleOffsetMultiplier;
		this.clavicle.position = Vector3.MoveTowards(this.clavicle.position, this.target.position, clavicleOffset);
		// Resets to zeroRotation and aims along the target-to-arm direction; offsetAngle (default
		// 180) turns that to face the target.
		this.upperArm.eulerAngles = this.zeroRotation;
		Vector3 toLimb = this.upperArm.position - this.target.position;
		float angle = Mathf.Atan2(toLimb.y, toLimb.x) * Mathf.Rad2Deg + this.offsetAngle;
		this.upperArm.RotateAround(this.upperArm.position, Vector3.forward, angle);
		float upperLength = Vector3.Distance(this.upperArm.position, this.forearm.position);
		// The forearm is taken as the same length as the upper arm, measured between the two
		// joints, so full reach is twice that.
		float lowerLength = upperLength;
		float maxReach = upperLength + lowerLength;
		// Reach is kept just under full length so Acos gets at most 1; with equal lengths
		// projection is reach/2, so upper 1 and target 1 gives 0.5 and 60°.
		float reach = Mathf.Min(targetDistance, maxReach - 1E-05f);
		float projection = (upperLength * upperLength - lowerLength * lowerLength + reach * reach) / (2f * reach);
		angle = Mathf.Acos(projection / upperLength) * Mathf.Rad2Deg;
		this.upperArm.RotateAround(this.upperArm.position, Vector3.forward, angle * this.upperArmAngleMultiplier);
		this.forearm.eulerAngles = this.zeroRotation;
		toLimb = this.forearm.position - this.target.position;
		angle = Mathf.Atan2(toLimb.y, toLimb.x) * Mathf.Rad2Deg + this.offsetAngle;
		this.forearm.RotateAround(this.forearm.position, Vector3.forward, angle * this.forearmAngleMultiplier);
		// Blends back toward the animated pose captured at the start of this method.
		this.upperArm.rotation = Quaternion.Lerp(startUpperArmRotation, this.upperArm.rotation, this.transition);
		this.forearm.rotation = Quaternion.Lerp(startForearmRotation, this.forearm.rotation, this.transition);
		this.clavicle.position = Vector3.Lerp(startClaviclePosition, this.clavicle.position, this.transition);
	}
}
