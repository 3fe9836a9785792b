/*
 * On each physics step, passes this object's Rigidbody, target upward velocity, multiplier and
 * curve to PhysicsUtility.ApplyForceForYVelocity.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class Float : MonoBehaviour
{
	public float targetYVelocity;
	public float forceMutliplier = 10;
	public float curve = 1;

	public virtual void Start () 
	{
		
	}

	public virtual void FixedUpdate ()
	{
		PhysicsUtility.ApplyForceForYVelocity(GetComponent<Rigidbody>(), targetYVelocity, forceMutliplier, curve);
	}
}
