/*
 * Each physics step, applies torque about Z in proportion to the signed angle between the current
 * world heading of the object's X axis and the heading saved at Start, pulling it back toward that
 * heading.
 */
using System;
using UnityEngine;

[Serializable]
public class MaintainAngle : MonoBehaviour
{
	public Rigidbody rb;

	public float defaultAngle;

	public float currentAngle;

	public float torque;

	public virtual void Start()
	{
		if (rb == null)
		{
			rb = GetComponent<Rigidbody>();
		}
		Vector3 right = transform.TransformDirection(1f, 0f, 0f);
		defaultAngle = Mathf.Atan2(right.y, right.x) * Mathf.Rad2Deg;
	}

	public virtual void FixedUpdate()
	{
		Vector3 right = transform.TransformDirection(1f, 0f, 0f);
		currentAngle = Mathf.Atan2(right.y, right.x) * Mathf.Rad2Deg;
		// For example, current 10 and default 0 give DeltaAngle -10, so the torque is -10 ×
		// torque.
		rb.AddTorque(new Vector3(0f, 0f, 1f) * Mathf.DeltaAngle(currentAngle, defaultAngle) * torque);
	}
}
