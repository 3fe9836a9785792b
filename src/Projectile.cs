/*
 * Moves a projectile by hand each frame. It moves position by speed and adds gravity to speed,
 * launches when shoot is set, turns its nose toward its velocity and bends velocity toward its
 * nose. It also adds a sine wobble scaled by speed and applies drag.
 */
using System;
using UnityEngine;

[Serializable]
public class Projectile : MonoBehaviour
{
	public Vector3 shootSpeed;
	public bool shoot;
	public bool resetOnShoot;
	public Vector3 speed;
	public Vector3 gravity;
	public Vector3 aimForwardVector;
	public Vector3 upVector;
	public float aimTowardsSpeedDirectionFactor;
	public float speedDirectionTowardsAimFactor;
	public float speedNoseUpFactor;
	public Vector3 startingPos;
	public Quaternion startingRotation;
	public bool reset;
	public bool disableGravityUntilShooting;
	public Vector3 varyRotation;
	public Vector3 varywaveAmplitude;
	public Vector3 varyWaveSpeed;
	public Vector3 varyWaveOffset;
	public float drag;
	public float shootTime;
	public Projectile()
	{
	}
	public virtual void Start()
	{
		startingPos = transform.position;
		startingRotation = transform.rotation;
	}
	public virtual void LateUpdate()
	{
		// Position moves with the speed from before this frame's gravity and shot, so a shot first
		// moves the object on the next frame.
		transform.position += speed * Time.deltaTime;
		if (!disableGravityUntilShooting)
		{
			speed += gravity * Time.deltaTime;
		}
		if (shoot)
		{
			speed = shootSpeed;
			shoot = false;
			disableGravityUntilShooting = false;
			if (resetOnShoot)
			{
				reset = true;
			}
			shootTime = Time.time;
		}
		Quaternion rotationNoseToward;
		if (speed.magnitude > 0)
		{
			// The inverse term makes aimForwardVector, not necessarily +Z, the axis that points
			// along the velocity.
			rotationNoseToward = Quaternion.LookRotation(speed, transform.TransformDirection(upVector)) * Quaternion.Inverse(Quaternion.LookRotation(aimForwardVector, upVector));
			transform.rotation = Quaternion.Lerp(transform.rotation, rotationNoseToward, Time.deltaTime * aimTowardsSpeedDirectionFactor);
		}
		var aimSpeed = transform.TransformDirection(aimForwardVector) * speed.magnitude;
		speed = Vector3.Lerp(speed, aimSpeed, Time.deltaTime * speedDirectionTowardsAimFactor);
		// The pull toward the fixed rotation Quaternion.Euler(Vector3.up) grows with speed.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up), Time.deltaTime * speed.magnitude * speedNoseUpFactor);
		if (reset)
		{
			reset = false;
			// A reset restores the start pose but keeps the current speed.
			transform.position = startingPos;
			transform.rotation = startingRotation;
		}
		// Wobble angles, in degrees, are scaled by speed, so a projectile at rest does not wobble.
		varyRotation.x = (Mathf.Sin((Time.time * varyWaveSpeed.x) + varyWaveOffset.x) * varywaveAmplitude.x) * speed.magnitude;
		varyRotation.y = (Mathf.Sin((Time.time * varyWaveSpeed.y) + varyWaveOffset.y) * varywaveAmplitude.y) * speed.magnitude;
		varyRotation.z = (Mathf.Sin((Time.time * varyWaveSpeed.z) + varyWaveOffset.z) * varywaveAmplitude.z) * speed.magnitude;
		transform.rotation *= Quaternion.AngleAxis(varyRotation.x, transform.TransformDirection(Vector3.Cross(aimForwardVector, upVector)));
		transform.rotation *= Quaternion.AngleAxis(varyRotation.y, transform.TransformDirection(upVector));
		transform.rotation *= Quaternion.AngleAxis(varyRotation.z, transform.TransformDirection(aimForwardVector));
		// The drag fraction is deltaTime times drag times speed; e.g. drag 0.1, speed 10 and
		// deltaTime 0.02 remove 2% of the speed this frame.
		speed = Vector3.Lerp(speed, Vector3.zero, Time.deltaTime * drag * speed.magnitude);
	}
	public virtual void Main()
	{
		return;
	}
}
