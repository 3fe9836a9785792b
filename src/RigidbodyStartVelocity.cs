/*
 * At Start, sets the velocity of this object's Rigidbody to startVelocity plus a uniform random
 * offset per axis within ±half of randomizeVelocity; e.g. randomizeVelocity (2,0,0) adds an x
 * offset between -1 and 1.
 */
using System;
using UnityEngine;

[Serializable]
public class RigidbodyStartVelocity : MonoBehaviour
{
	public Vector3 startVelocity;
	public Vector3 randomizeVelocity;
	public RigidbodyStartVelocity()
	{
	}
	/// <summary>
	/// Only affects the launch if called before Start runs.
	/// </summary>
	public virtual void SetStartVelocity(Vector3 newStartVel)
	{
		startVelocity = newStartVel;
	}
	public virtual void Start()
	{
		GetComponent<Rigidbody>().velocity = startVelocity + new Vector3(UnityEngine.Random.Range((-randomizeVelocity.x * 0.5f), randomizeVelocity.x * 0.5f), UnityEngine.Random.Range((-randomizeVelocity.y * 0.5f), randomizeVelocity.y * 0.5f), UnityEngine.Random.Range((-randomizeVelocity.z * 0.5f), randomizeVelocity.z * 0.5f));
	}
	public virtual void Update()
	{
		return;
	}
	public virtual void Main()
	{
		return;
	}
}
