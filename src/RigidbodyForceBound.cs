/*
 * Applies a force each physics step to scene rigidbodies whose position lies in a box, optionally
 * centered on this object. All rigidbodies and their helper components are cached in parallel
 * arrays at Start and refreshed when getRBsTimer fires. Bodies are filtered by tag and by whether
 * they are being picked up. After one body is pushed, the zone can lock onto it so that others are
 * skipped until lockDuration passes without it inside. Pushed bodies may get a force that depends
 * on their speed, per-axis velocity damping, and their helper components briefly held off.
 */
using System;
using UnityEngine;

[Serializable]
public class RigidbodyForceBound : MonoBehaviour
{
	public Bounds bounds;
	public bool centerBounds;
	[Space(15f)]
	public bool forceAsSpeedTarget;
	public float speedForceMul;
	[Space(15f)]
	public bool springAddForce;
	public float springMul;
	[Space(15f)]
	public bool forceEnabled;
	public Vector3 force;
	[Space(15f)]
	public Rigidbody[] rigidbodies;
	public StopFrictionDrag[] friction;
	public ForceFriction[] frictionF;
	public MaxRigidbodyDeltaPos[] maxDeltaPos;
	public MaxVelocity[] maxVel;
	public PickableRigidbody[] pickableRB;
	public CartoonGravity[] cartoonGrav;
	[Space(15f)]
	public Vector3[] accel;
	public Vector3[] prevVel;
	[Space(30f)]
	public Timer getRBsTimer;
	[Space(15f)]
	public float reduceXVel;
	public float reduceYVel;
	public float reduceZVel;
	[Space(15f)]
	public bool disableCartoonGrav;
	[Space(15f)]
	public bool debug;
	[Space(15f)]
	public bool dontLock;
	public Rigidbody lockRB;
	public float lockUntil;
	public float lockDuration;
	[Space(15f)]
	public String[] ignoreTags;
	[Space(10f)]
	public String[] onlyTags;
	[Space(40f)]
	public float DebugLineLenght;
	public RigidbodyForceBound()
	{
		speedForceMul = 1f;
		springMul = 0.5f;
		forceEnabled = true;
		lockDuration = 1f;
		DebugLineLenght = 0.1f;
	}
	public virtual void Start()
	{
		GetRBs();
		// An unset timer interval defaults to 4 seconds.
		if (getRBsTimer.every == 0)
		{
			getRBsTimer.every = 4f;
		}
	}
	public virtual void GetRBs()
	{
		rigidbodies = UnityEngine.Object.FindObjectsOfType<Rigidbody>() as Rigidbody[];
		friction = new StopFrictionDrag[rigidbodies.Length];
		frictionF = new ForceFriction[rigidbodies.Length];
		maxDeltaPos = new MaxRigidbodyDeltaPos[rigidbodies.Length];
		maxVel = new MaxVelocity[rigidbodies.Length];
		pickableRB = new PickableRigidbody[rigidbodies.Length];
		cartoonGrav = new CartoonGravity[rigidbodies.Length];
		var i = 0;
		while (i < rigidbodies.Length)
		{
			friction[i] = (StopFrictionDrag)rigidbodies[i].GetComponentInChildren(typeof(StopFrictionDrag));
			frictionF[i] = (ForceFriction)rigidbodies[i].GetComponentInChildren(typeof(ForceFriction));
			maxDeltaPos[i] = (MaxRigidbodyDeltaPos)rigidbodies[i].GetComponentInChildren(typeof(MaxRigidbodyDeltaPos));
			maxVel[i] = (MaxVelocity)rigidbodies[i].GetComponentInChildren(typeof(MaxVelocity));
			pickableRB[i] = rigidbodies[i].GetComponentInChildren<PickableRigidbody>();
			cartoonGrav[i] = rigidbodies[i].GetComponentInChildren<CartoonGravity>();
			i += 1;
		}
		accel = new Vector3[rigidbodies.Length];
		prevVel = new Vector3[rigidbodies.Length];
	}
	public virtual void Update()
	{
		getRBsTimer.Update();
		if (getRBsTimer.current)
		{
			GetRBs();
		}
		// lockUntil is renewed on every fixed step that a body is inside, so the lock ends
		// lockDuration after the last push.
		if (Time.time > lockUntil)
		{
			lockRB = null;
		}
	}
	public virtual void FixedUpdate()
	{
		var originalBoundCenter = bounds.center;
		if (centerBounds)
		{
			// The shift is undone at the end of the step so the serialized offset doesn't build
			// up; e.g. a center of (0,1,0) at position (5,0,0) tests around (5,1,0).
			bounds.center = (bounds.center + transform.position);
		}
		if (forceEnabled)
		{
			for (int i = 0; i < rigidbodies.Length; i++)
			{
				if (rigidbodies[i] == null) continue;
				var ignore = false;
				var j = 0;
				while (j < ignoreTags.Length)
				{
					if (rigidbodies[i].tag == ignoreTags[j])
					{
						ignore = true;
						break;
					}
					j += 1;
				}
				// A non-empty onlyTags takes precedence, so a tag listed in both ignoreTags and
				// onlyTags is still pushed.
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(onlyTags, null) && onlyTags.Length > 0)
				{
					ignore = true;
					j = 0;
					while (j < onlyTags.Length)
					{
						if (rigidbodies[i].tag == onlyTags[j])
						{
							ignore = false;
							break;
						}
						j += 1;
					}
				}
				if (pickableRB[i] != null && pickableRB[i].beingPicked.current) ignore = true;
				if (ignore)
				{
					continue;
				}
				if (lockRB != null && rigidbodies[i] != lockRB)
				{
					continue;
				}
				if (bounds.Contains(rigidbodies[i].position))
				{
					if (disableCartoonGrav && cartoonGrav[i] != null) cartoonGrav[i].disableThisFrame_FixedUpdate = true;
					lockUntil = Time.time + lockDuration;
					// With dontLock, lockUntil still advances but no body is ever locked.
					if (!dontLock) lockRB = rigidbodies[i];
					var addForce = force;
					if (springAddForce)
					{
						// Acceleration and prevVel update only while the body is inside, so the
						// first step after re-entry measures against its last velocity inside.
						accel[i] = ((rigidbodies[i].velocity - prevVel[i]) / Time.deltaTime);
						prevVel[i] = rigidbodies[i].velocity;
						// Scales the force by how much the body already moves along it and by its
						// acceleration; e.g. a force of (0,10,0) on a body moving straight up,
						// with acceleration 1 and springMul 0.5, gives (0,5,0), while a body
						// moving sideways or down gets none.
						addForce = (addForce.normalized * addForce.magnitude * Mathf.Max(0, Vector3.Dot(addForce.normalized, rigidbodies[i].velocity.normalized)) * Mathf.Clamp01(accel[i].magnitude * springMul));
					}
					if (forceAsSpeedTarget) PhysicsUtility.ApplyForceForVelocity(rigidbodies[i], addForce, rigidbodies[i].mass * speedForceMul); else rigidbodies[i].AddForce(addForce);
					if (reduceXVel > 0)
					{
					    // Each axis moves toward zero by reduce times deltaTime per step; e.g.
					    // reduceXVel 5 with a 0.02 step removes 0.1, stopping at zero.
					    var x = Mathf.MoveTowards(rigidbodies[i].velocity.x, 0, Time.deltaTime * reduceXVel);
					    var tmp = rigidbodies[i].velocity;
					    tmp.x = x;
					    rigidbodies[i].velocity = tmp;
					}
					if (reduceYVel > 0)
					{
					    var y = Mathf.MoveTowards(rigidbodies[i].velocity.y, 0, Time.deltaTime * reduceYVel);
					    var tmp = rigidbodies[i].velocity;
					    tmp.y = y;
					    rigidbodies[i].velocity = tmp;
					}
					if (reduceZVel > 0)
					{
					    var z = Mathf.MoveTowards(rigidbodies[i].velocity.z, 0, Time.deltaTime * reduceZVel);
					    var tmp = rigidbodies[i].velocity;
					    tmp.z = z;
					    rigidbodies[i].velocity = tmp;
					}
					if (friction[i] != null) friction[i].stopTime = 0;
					// disableUntil is pushed 0.1 s ahead on every step that the body stays inside,
					// so it lapses 0.1 s after the body leaves.
					if (frictionF[i] != null) frictionF[i].disableUntil = Time.time + 0.1f;
					if (maxDeltaPos[i] != null) maxDeltaPos[i].disableUntil = (Time.time + 0.1f);
					if (maxVel[i] != null) maxVel[i].disableUntil = (Time.time + 0.1f);
				}
			}
		}
		bounds.center = originalBoundCenter;
	}
	public virtual void OnDrawGizmosSelected()
	{
		return;
	}
	public virtual void Main()
	{
		return;
	}
}
