/*
 * Turns the rigidbody's rate of change of vertical acceleration into a damped squash value and
 * writes it to the Squash on this object every Update. Other scripts feed one-frame impulses
 * through externalSquashInput, which is consumed and zeroed here, and addSquash adds a constant
 * offset.
 */
using UnityEngine;
using System;

[Serializable]
public class SquashPhysics : MonoBehaviour
{
	public Squash squash;

	[Space(30f)]
	public RigidbodyAccelerationInfo rigidbodyAcceleration;

	public float acceleration;

	public float squashAmount;

	public float squashVelocity;

	[Space(30f)]
	public float previousAcceleration;

	public float deltaAcceleration;

	public float verticalSquashEffect_Mul = 1f;

	[Space(30f)]
	public float addSquash;

	[Space(30f)]
	public float externalSquashInput;

	[Space(30f)]
	public float springForce = 2f;

	public float damp = 5f;

	public float multiplier;

	public virtual void Start()
	{
		squash = (Squash)GetComponent(typeof(Squash));
		if (transform.parent != null)
		{
			rigidbodyAcceleration = transform.parent.GetComponentInChildren<RigidbodyAccelerationInfo>();
		}
		if (rigidbodyAcceleration == null)
		{
			rigidbodyAcceleration = GetComponentInChildren<RigidbodyAccelerationInfo>();
		}
	}

	public virtual void Update()
	{
		Vector3 acceleration = rigidbodyAcceleration.GetAcceleration();
		// Example: acceleration.y going from 0 to 2 over 0.02 s gives 100. previousAcceleration
		// starts at 0, so the first frame can spike.
		deltaAcceleration = (acceleration.y - previousAcceleration) / Time.deltaTime;
		previousAcceleration = acceleration.y;
		// Pulls squashAmount toward the scaled change of acceleration; the Lerp then removes about
		// damp * deltaTime of the velocity each frame.
		squashVelocity += (deltaAcceleration * verticalSquashEffect_Mul - squashAmount) * Time.deltaTime * springForce;
		squashVelocity = Mathf.Lerp(squashVelocity, 0f, Time.deltaTime * damp);
		squashVelocity += externalSquashInput;
		externalSquashInput = 0f;
		squashAmount += squashVelocity;
		// multiplier defaults to 0, so only addSquash reaches Squash until it is set.
		squash.squashAmount = squashAmount * multiplier + addSquash;
	}
}
