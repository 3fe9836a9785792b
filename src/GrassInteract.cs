/*
 * Turns the motion of tagged rigidbodies into a bend value for the GrassFlow on the same object.
 * Start caches GrassFlow and fills rigidbodyList, and Update refills that list whenever
 * searchTimer reports current. FixedUpdate sums a distance-weighted push from each listed body and
 * writes it to masterValue, replacing it or adding to it according to applyMode.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GrassFlow))]
public class GrassInteract : MonoBehaviour
{
	public ApplyMode applyMode;
	public GrassFlow grassFlowScript;
	public Rigidbody[] rigidbodyList;
	public float multiplier;
	public string searchTag;
	public Timer searchTimer;
	[NonSerialized]
	public static float distanceCurve = 3f;
	[NonSerialized]
	public static float timerArbitrayVal = 2f;
	public GrassInteract()
	{
		this.multiplier = 0.1f;
		this.searchTag = "Affect Grass";
	}
	
	public virtual void Start()
	{
		this.grassFlowScript = (GrassFlow)this.GetComponent(typeof(GrassFlow));
		this.GetRBs();
		// A zero interval on the serialized timer is replaced with timerArbitrayVal.
		if (this.searchTimer.every == 0)
		{
			this.searchTimer.every = GrassInteract.timerArbitrayVal;
		}
		return;
	}
	
	public virtual void GetRBs()
	{
		GameObject[] tagged = GameObject.FindGameObjectsWithTag(this.searchTag);
		this.rigidbodyList = new Rigidbody[tagged.Length];
		for (int i = 0; i < this.rigidbodyList.Length; i++)
		{
			// The rigidbody is read from each tagged object's parent, so the tag belongs on a
			// child of the moving body.
			this.rigidbodyList[i] = (Rigidbody)tagged[i].transform.parent.GetComponent(typeof(Rigidbody));
		}
		return;
	}
	
	public virtual void Update()
	{
		this.searchTimer.Update();
		if (this.searchTimer.current)
		{
			this.GetRBs();
		}
		return;
	}
	
	public virtual void FixedUpdate()
	{
		float totalForce = 0f;
		Rigidbody[] bodies = this.rigidbodyList;
		int length = bodies.Length;
		for (int i = 0; i < length; i++)
		{
			if (bodies[i] == null)
			{
				continue;
			}
			bool movingAwayRight = bodies[i].velocity.x > 0 && bodies[i].transform.position.x > this.transform.position.x;
			bool movingAwayLeft = bodies[i].velocity.x < 0 && bodies[i].transform.position.x < this.transform.position.x;
			// Only bodies on one side of the grass that are moving further out along x contribute.
			if (!movingAwayRight && !movingAwayLeft)
			{
				continue;
			}
			// Speed times mass times multiplier, signed by x velocity, divided by distance cubed
			// with a floor of 0.1. Speed 5, mass 2 and multiplier 0.1 at distance 2 give 1/8 =
			// 0.125, which is subtracted so the total opposes the motion.
			float force = bodies[i].velocity.magnitude * Mathf.Sign(bodies[i].velocity.x) * bodies[i].mass * this.multiplier / Mathf.Max(0.1f, Mathf.Pow(Vector3.Distance(this.transform.position, bodies[i].transform.position), GrassInteract.distanceCurve));
			totalForce -= force;
		}
		if (this.applyMode == ApplyMode.absolute)
		{
			this.grassFlowScript.masterValue = totalForce;
		}
		else
		{
			if (this.applyMode == ApplyMode.additive)
			{
				this.grassFlowScript.masterValue += totalForce;
			}
		}
		return;
	}
}
