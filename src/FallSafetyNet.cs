/*
 * Tracks the last ground point below the object. Once the object enters any fallForeverBounds box,
 * its parent is moved back onto that ground.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FallSafetyNet : MonoBehaviour
{
	public Vector3 lastPosAboveGround;

	public Bounds[] fallForeverBounds;

	public MaxRigidbodyDeltaPos mDelta;

	public bool debug;

	public FallSafetyNet()
	{
	}

	public virtual void Start()
	{
		lastPosAboveGround = base.transform.position;
		if (base.transform.parent != null)
		{
			mDelta = (base.transform.parent.GetComponentInChildren(typeof(MaxRigidbodyDeltaPos)) as MaxRigidbodyDeltaPos);
		}
		else
		{
			mDelta = (GetComponentInChildren(typeof(MaxRigidbodyDeltaPos)) as MaxRigidbodyDeltaPos);
		}
	}

	public virtual void Update()
	{
		RaycastHit hitInfo = default(RaycastHit);
		Physics.Raycast(base.transform.position, Vector3.down, out hitInfo, 10f);
		// A miss within 10 units leaves a zero hit point, which this check skips, so the previous
		// ground point is kept.
		if (!RuntimeServices.EqualityOperator(hitInfo, null) && hitInfo.point != Vector3.zero)
		{
			lastPosAboveGround = hitInfo.point;
		}
		int i = 0;
		while (i < fallForeverBounds.Length)
		{
			if (!fallForeverBounds[i].Contains(base.transform.position))
			{
				i++;
				continue;
			}
			// Casts again from one unit above the stored point to land the parent on the surface.
			// The delta tracker's previous position is then set to match.
			Physics.Raycast(lastPosAboveGround + new Vector3(0f, 1f, 0f), Vector3.down, out hitInfo, 10f);
			base.transform.parent.position = hitInfo.point;
			if (mDelta != null)
			{
				mDelta.previousPosition = hitInfo.point;
			}
			break;
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
