/*
 * Gathers rigidbodies on a timer, optionally only those with the listed tags. Each frame it lifts
 * any body whose offset from this object lies inside bounds to teleportY above this object. Bounds
 * is tested against a plain position difference, so it moves with this object but ignores its
 * rotation and scale.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SafetyTeleportRB : MonoBehaviour
{
	public Bounds bounds;

	public float teleportY;

	[Space(20f)]
	public Timer getTimer;

	public Rigidbody[] rbs;

	public string[] useTags;

	public SafetyTeleportRB()
	{
	}

	public virtual void GetRBs()
	{
		if (useTags != null && useTags.Length > 0)
		{
			Rigidbody[] allRBs = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
			UnityScript.Lang.Array matches = new UnityScript.Lang.Array();
			for (int i = 0; i < useTags.Length; i++)
			{
				for (int j = 0; j < allRBs.Length; j++)
				{
					// A body is added once for each entry in useTags that equals its tag, so a tag
					// listed twice adds it twice.
					if (allRBs[j].gameObject.tag == useTags[i])
					{
						matches.Add(allRBs[j]);
					}
				}
			}
			rbs = matches.ToBuiltin(typeof(Rigidbody)) as Rigidbody[];
		}
		else
		{
			rbs = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
		}
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current)
		{
			this.GetRBs();
		}
		// Keeps the landing height at or above the box top. With bounds.max.y of 3 and teleportY
		// of 1, teleportY becomes 3.
		if (!(teleportY >= bounds.max.y))
		{
			teleportY = bounds.max.y;
		}
		for (int i = 0; i < rbs.Length; i++)
		{
			if (rbs[i] == null)
			{
				continue;
			}
			if (bounds.Contains(rbs[i].transform.position - transform.position))
			{
				MaxRigidbodyDeltaPos maxRigidbodyDeltaPos = (MaxRigidbodyDeltaPos)rbs[i].gameObject.GetComponent(typeof(MaxRigidbodyDeltaPos));
				float targetY = teleportY + transform.position.y;
				Vector3 position = rbs[i].transform.position;
				// Only y changes; x and z are kept.
				position.y = targetY;
				rbs[i].transform.position = position;
				if (maxRigidbodyDeltaPos != null)
				{
					// Stored so the component's previous position matches the teleported position.
					maxRigidbodyDeltaPos.previousPosition = rbs[i].transform.position;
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
