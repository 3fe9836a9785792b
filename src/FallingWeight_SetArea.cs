/*
 * Transfers this area onto nearby BoundsTriggerGravity components and then destroys itself. Each
 * time getTimer fires (every 4 s by default) it re-lists them. Any within range gets its bounds
 * resized and centered on this position plus bounds.center, with an optional velocity.
 */
using System;
using UnityEngine;

[Serializable]
public class FallingWeight_SetArea : MonoBehaviour
{
	public float range;

	public Bounds bounds;

	public bool setVel;

	public Vector3 setVelocity;

	public BoundsTriggerGravity[] bTGravs;

	public Timer getTimer;

	public FallingWeight_SetArea()
	{
	}

	public virtual void GetScripts()
	{
		bTGravs = UnityEngine.Object.FindObjectsOfType<BoundsTriggerGravity>();
	}

	public virtual void Start()
	{
		if (getTimer.every == 0) getTimer.every = 4f;
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current) GetScripts();
		// The list stays null until GetScripts has run.
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(bTGravs, null))
		{
			for (int i = 0; i < bTGravs.Length; i++)
			{
				if (bTGravs[i] == null)
				{
					continue;
				}
				float distance = Vector3.Distance(transform.position, bTGravs[i].transform.position);
				// Destroy takes effect at the end of the frame, so every component in range during
				// this frame receives the area.
				if (!(distance >= range))
				{
					bTGravs[i].center = false;
					bTGravs[i].bounds.size = bounds.size;
					bTGravs[i].bounds.center = transform.position + bounds.center;
					if (setVel) bTGravs[i].setVelocity = setVelocity;
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
