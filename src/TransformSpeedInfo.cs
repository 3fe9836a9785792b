/*
 * Estimates the velocity and acceleration of its transform by finite differences, in world or
 * local space. Sampling runs in whichever of Update, LateUpdate or FixedUpdate is flagged.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TransformSpeedInfo : MonoBehaviour
{
	
	
	public Vector3 velocity ;
	public Vector3 previousPosition ;
	
	public Vector3 acceleration ;
	public Vector3 previousVelocity ;
	
	public bool debug = false ;
	
	public bool useUpdate = false ;
	public bool useLateUpdate = false ;
	public bool useFixedUpdate = false ;
	
	public bool local = false ;
	
	
	void Start ()
	{
		if(local)
		previousPosition = transform.localPosition;
		else
		previousPosition = transform.position;
	}
	
	
	
	void Update ()
	{
		if(useUpdate)
		ProcessGlobalValues();
	}
	
	void LateUpdate ()
	{
		if(useLateUpdate)
		ProcessGlobalValues();
	}
	
	void FixedUpdate ()
	{
		if(useFixedUpdate)
		ProcessGlobalValues();
	}
	
	
	public virtual Vector3 GetVelocity ()
	{
		return velocity;
	}
	
	
	public virtual Vector3 GetAcceleration ()
	{
		return acceleration;
	}
	
	
	
	void OnDrawGizmos ()
	{
	}
	
	
	
	public virtual void ProcessGlobalValues ()
	{
		
		// Flooring deltaTime at 0.00001 avoids dividing by zero; moving 0.1 units over 0.02 s
		// gives a velocity of 5.
		float depl = Mathf.Max(0.00001f, Time.deltaTime);
		
		
		if(local)
		{
			velocity = (transform.localPosition - previousPosition) / depl;	
			previousPosition = transform.localPosition;
		}
		else
		
		{
			velocity = (transform.position - previousPosition) / depl;	
			previousPosition = transform.position;
		}
		
		// The first call compares against a zero previousVelocity, so its acceleration is the
		// whole velocity divided by depl.
		acceleration = (velocity - previousVelocity) /  depl;
		
		previousVelocity = velocity;
		
	}
}
