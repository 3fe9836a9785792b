/*
 * Applies PhysicsUtility.ApplyForceForVelocity each physics step until forceUntil. Setting
 * applyForOneSecond opens a one-second window from now and clears the flag.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class ForceVelocityDuration : MonoBehaviour
{
	public float forceUntil = 0f;
	public float multiplier = 1;
	public Vector3 velocity;
	public bool applyForOneSecond;

	public virtual void Start ()
	{
	}

	public virtual void FixedUpdate ()
	{
		if (applyForOneSecond)
		{
			this.forceUntil = Time.time + 1;
			this.applyForOneSecond = false;
		}
			
		if (Time.time < forceUntil)
		{
			PhysicsUtility.ApplyForceForVelocity(GetComponent<Rigidbody>(), velocity, multiplier);
		}
	}
}
