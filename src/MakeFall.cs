/*
 * Disables the colliders of objects while they are inside a box that moves with this transform.
 * Every Rigidbody with a p component under it is wrapped in a FallObj. While the wrapped transform
 * is inside bounds, its p component's forceNotGroundedUntil is pushed 0.1 s ahead, its
 * StopFrictionDrag stopTime is zeroed, and its colliders are switched off. Objects inside are
 * remembered in inTargets; when one leaves, its colliders return unless a PickableRigidbody on it
 * reports beingPicked. The target list is rebuilt whenever checkTimer fires.
 */
using System;

/// <summary>
/// Cached parts of one target: its Rigidbody's transform, every collider under it, and the first p
/// and StopFrictionDrag found under it.
/// </summary>
[Serializable]
public class FallObj
{
	public UnityEngine.Transform t;
	public UnityEngine.Collider[] colliders;
	public p isGrounded;
	public StopFrictionDrag friction;
}


[Serializable]
public class MakeFall : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Used as checkTimer.every when the inspector leaves it at 0.
	/// </summary>
	[System.NonSerialized]
	public static float arbitraryTimerVal = 8;
	[UnityEngine.HeaderAttribute("----------Input---------")]
	public UnityEngine.Bounds bounds;
	public bool disable;
	[UnityEngine.HeaderAttribute("---------Values---------")]
	public UnityScript.Lang.Array targets;
	public Timer checkTimer;
	public bool toggledTrue;
	/// <summary>
	/// Targets currently inside bounds, kept until they leave so their colliders can be re-enabled.
	/// </summary>
	public UnityScript.Lang.Array inTargets;

	public virtual void  Start()
	{
		if (this.checkTimer.every == 0)
		{
			this.checkTimer.every = MakeFall.arbitraryTimerVal;
		}
		this.targets = new UnityScript.Lang.Array();
		// targets must exist before CheckTargets clears it, and both lists must exist before the
		// first Update.
		this.CheckTargets();
		this.inTargets = new UnityScript.Lang.Array();
	}

	public virtual    void  CheckTargets()
	{
		((System.Collections.CollectionBase) this.targets).Clear();
		// Only Rigidbodies with a p on themselves or a child become targets, and each refresh
		// builds new FallObj wrappers.
		UnityEngine.Rigidbody[] foundRigidbodies = UnityEngine.Object.FindObjectsOfType<UnityEngine.Rigidbody>();
		for (int a = 0; a < foundRigidbodies.Length; a++)
		{
			p groundCheck = foundRigidbodies[a].GetComponentInChildren<p>();
			if (groundCheck == null)
			{
				continue;
			}
			FallObj fObj = new FallObj();
			fObj.t = foundRigidbodies[a].transform;
			fObj.colliders = foundRigidbodies[a].transform.GetComponentsInChildren<UnityEngine.Collider>();
			fObj.isGrounded = foundRigidbodies[a].transform.GetComponentInChildren<p>();
			fObj.friction = foundRigidbodies[a].transform.GetComponentInChildren<StopFrictionDrag>();
			this.targets.Push(fObj);
		}
	}

	public virtual    void  Update()
	{
		this.checkTimer.Update();
		if (this.checkTimer.current)
		{
			this.CheckTargets();
		}
		UnityEngine.Vector3 storeCener = this.bounds.center;
		// Restored at the end of Update so the stored center does not drift from frame to frame.
		this.bounds.center += this.transform.position;
		// Ends true if any target is inside bounds this frame.
		this.toggledTrue = false;
		System.Collections.IEnumerator targetEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.targets);
		while (targetEnumerator.MoveNext())
		{
			System.Object currentTarget = targetEnumerator.Current;
			if (!(currentTarget is FallObj))
			{
				currentTarget = Boo.Lang.Runtime.RuntimeServices.Coerce(currentTarget, typeof(FallObj));
			}
			FallObj t = (FallObj) currentTarget;
			// Targets whose transform was destroyed compare equal to null and are skipped.
			if (t.t == null)
			{
			}
			else if (this.bounds.Contains(t.t.position))
			{
				this.toggledTrue = true;
				if (t.isGrounded != null)
				{
					// Refreshed every frame the target stays inside, so it lapses 0.1 s after the
					// target leaves.
					t.isGrounded.forceNotGroundedUntil = UnityEngine.Time.time + 0.1f;
					UnityScript.Lang.UnityRuntimeServices.Update(targetEnumerator, t);
				}
				if (t.friction != null)
				{
					t.friction.stopTime = 0;
					UnityScript.Lang.UnityRuntimeServices.Update(targetEnumerator, t);
				}
				bool isIn = false;
				// Linear search, so each target is recorded in inTargets only once.
				for (int i = 0; i < this.inTargets.length; i++)
				{
					System.Object inTarget = this.inTargets[i];
					if (!(inTarget is FallObj))
					{
						inTarget = Boo.Lang.Runtime.RuntimeServices.Coerce(inTarget, typeof(FallObj));
					}
					FallObj ot = (FallObj) inTarget;
					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(ot, t))
					{
						isIn = true;
						break;
					}
				}
				if (!isIn)
				{
					this.inTargets.Push(t);
					UnityScript.Lang.UnityRuntimeServices.Update(targetEnumerator, t);
				}
				for (int i = 0; i < t.colliders.Length; i++)
				{
					t.colliders[i].enabled = false;
					UnityScript.Lang.UnityRuntimeServices.Update(targetEnumerator, t);
				}
			}
		}
		// Walks backwards so that RemoveAt(k) does not shift entries not yet visited.
		for (int k = this.inTargets.length - 1; k >= 0; k--)
		{
			System.Object storedTarget = this.inTargets[k];
			if (!(storedTarget is FallObj))
			{
				storedTarget = Boo.Lang.Runtime.RuntimeServices.Coerce(storedTarget, typeof(FallObj));
			}
			FallObj io = (FallObj) storedTarget;
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(io, null))
			{
				continue;
			}
			if (io.t == null)
			{
				continue;
			}
			// A target outside bounds gets its colliders back unless it is being picked, and it is
			// removed from inTargets either way.
			if (!this.bounds.Contains(io.t.position))
			{
				bool check = false;
				PickableRigidbody PickableRigidbodyComponent = io.t.GetComponentInChildren<PickableRigidbody>();
				if (PickableRigidbodyComponent != null)
				{
					check = PickableRigidbodyComponent.beingPicked.current;
				}
				if (!check)
				{
					for (int i = 0; i < io.colliders.Length; i++)
					{
						io.colliders[i].enabled = true;
					}
				}
				((System.Collections.CollectionBase) this.inTargets).RemoveAt(k);
			}
		}
		this.bounds.center = storeCener;
	}

	public virtual    void  OnDrawGizmosSelected()
	{
	}
}
