/*
 * Estimates a rigidbody's acceleration as the velocity change since the last frame divided by that
 * frame's time, and exposes it through GetAcceleration.
 */
using System;
using UnityEngine;

[Serializable]
public class RigidbodyAccelerationInfo : MonoBehaviour
{
	public bool findRigidbody;
	public Rigidbody movingRigidbody;
	public Vector3 previousVelocity;
	public Vector3 acceleration;
	public RigidbodyAccelerationInfo()
	{
		findRigidbody = true;
	}
	public virtual void Start()
	{
		if (findRigidbody)
		{
			// The parent's Rigidbody is preferred; this object's own Rigidbody is the fallback.
			if (transform.parent != null)
			    movingRigidbody = transform.parent.gameObject.GetComponent<Rigidbody>();
			if (movingRigidbody == null)
			    movingRigidbody = GetComponent<Rigidbody>();
		}
	}
	public virtual void LateUpdate()
	{
		// E.g. a velocity going from 2 to 3 over 0.02 s gives 50.
		acceleration = (movingRigidbody.velocity - previousVelocity) / Time.deltaTime;
		previousVelocity = movingRigidbody.velocity;
	}
	public virtual Vector3 GetAcceleration()
	{
		return acceleration;
	}
	public virtual void Main()
	{
		return;
	}
}
