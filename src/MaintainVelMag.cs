/*
 * Keeps tagged rigidbodies moving at no less than a decaying speed cap while they are inside a
 * zone around this object. A timer makes GetRbs regather bodies tagged with any of searchTags.
 * Each body keeps a cap, which rises to its speed inside catchMaxVelBounds and otherwise sinks
 * toward zero. Inside maintainVelBounds, a body slower than its cap is sped back up to it and
 * given an upward push. Its friction and feet particles are also suspended by writing future times
 * into them. Per-body state lives in MaintainVelMag_Obj entries, which GetRbs carries over from
 * one search to the next.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MaintainVelMag_Obj
{
	public Rigidbody rb;

	/// <summary>
	/// Speed cap for this body. Update lowers it by reduceRate per second and raises it to the
	/// body's speed inside catchMaxVelBounds.
	/// </summary>
	public float maxVel;

	public ForceFriction fFric;

	public FeetParticle feetPart;

	public ToggleBoolean inMaintainVelBounds;

	[Space(10f)]
	public float distToMainTagObj;

	/// <summary>
	/// Only refreshed while requireMainTagProximity is on and mainTagObj is set.
	/// </summary>
	public bool proximity;
}

[Serializable]
public class MaintainVelMag : MonoBehaviour
{
	public Bounds catchMaxVelBounds;

	public float catchUpSpeed = 5f;

	public float catchDownSpeed = 1f;

	[Space(30f)]
	public float reduceRate = 0.3f;

	[Space(30f)]
	public Bounds maintainVelBounds;

	[Space(30f)]
	public MaintainVelMag_Obj[] objs;

	[Space(30f)]
	public float addUpSpeed;

	[Space(30f)]
	public string[] searchTags;

	public Timer getTimer;

	[Space(30f)]
	public bool disableFrictionDrag = true;

	public float noFricDuration = 4f;

	[Space(30f)]
	public bool disableFeetParticle = true;

	[Space(30f)]
	public bool requireMainTagProximity;

	public string mainTag;

	public GameObject mainTagObj;

	public float proximityRange = 1f;

	public virtual void GetRbs()
	{
		UnityScript.Lang.Array taggedObjs = new UnityScript.Lang.Array();
		for (int i = 0; i < searchTags.Length; i++)
		{
			GameObject[] found = GameObject.FindGameObjectsWithTag(searchTags[i]);
			for (int j = 0; j < found.Length; j++)
			{
				taggedObjs.Add(found[j]);
			}
		}
		UnityScript.Lang.Array objList = new UnityScript.Lang.Array();
		for (int k = 0; k < taggedObjs.length; k++)
		{
			GameObject taggedObj = (GameObject) RuntimeServices.Coerce(taggedObjs[k], typeof(GameObject));
			// Tagged objects without a Rigidbody on the object itself are ignored.
			Rigidbody rb = taggedObj.GetComponent<Rigidbody>();
			if (rb == null)
			{
				continue;
			}
			// The first Rigidbody object carrying mainTag is kept from then on.
			if (taggedObj.tag == mainTag && mainTagObj == null)
			{
				mainTagObj = taggedObj;
			}
			bool alreadyListed = default(bool);
			// An existing entry for the same body is reused, so its cap and toggle state survive
			// the refresh. Bodies no longer found drop out.
			if (!RuntimeServices.EqualityOperator(objs, null))
			{
				for (int m = 0; m < objs.Length; m++)
				{
					if (objs[m].rb == null)
					{
						continue;
					}
					if (rb == objs[m].rb)
					{
						objList.Add(objs[m]);
						alreadyListed = true;
						break;
					}
				}
			}
			if (!alreadyListed)
			{
				MaintainVelMag_Obj newObj = new MaintainVelMag_Obj();
				newObj.rb = rb;
				newObj.fFric = taggedObj.GetComponentInChildren<ForceFriction>();
				newObj.feetPart = taggedObj.GetComponentInChildren<FeetParticle>();
				newObj.inMaintainVelBounds = new ToggleBoolean();
				objList.Add(newObj);
			}
		}
		objs = (MaintainVelMag_Obj[]) objList.ToBuiltin(typeof(MaintainVelMag_Obj));
	}

	public virtual void Start()
	{
		// Zero is taken as unset, and the refresh interval defaults to 4.
		if (getTimer.every == 0)
		{
			getTimer.every = 4f;
		}
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current)
		{
			GetRbs();
		}
		// objs stays null until the first GetRbs.
		if (RuntimeServices.EqualityOperator(objs, null))
		{
			return;
		}
		for (int i = 0; i < objs.Length; i++)
		{
			if (objs[i].rb == null)
			{
				continue;
			}
			if (requireMainTagProximity && mainTagObj != null)
			{
				objs[i].distToMainTagObj = Vector3.Distance(mainTagObj.transform.position, objs[i].rb.position);
				objs[i].proximity = objs[i].distToMainTagObj < proximityRange;
			}
			// Out-of-range bodies are skipped. If mainTagObj is missing, proximity keeps its last
			// value, which starts false.
			if (requireMainTagProximity)
			{
				if (!objs[i].proximity)
				{
					continue;
				}
			}
			// For example, with reduceRate 0.3 at 60 frames per second the cap falls by 0.005 per
			// frame.
			objs[i].maxVel = Mathf.MoveTowards(objs[i].maxVel, 0f, Time.deltaTime * reduceRate);
			float magnitude = objs[i].rb.velocity.magnitude;
			// Positions are taken relative to this object. The cap is only raised: a cap of 2 with
			// a speed of 5 becomes 5.
			if (catchMaxVelBounds.Contains(objs[i].rb.transform.position - transform.position) && !(objs[i].maxVel >= magnitude))
			{
				objs[i].maxVel = magnitude;
			}
			objs[i].inMaintainVelBounds.current = maintainVelBounds.Contains(objs[i].rb.transform.position - transform.position);
			objs[i].inMaintainVelBounds.Update();
			if (!objs[i].inMaintainVelBounds.current || magnitude >= objs[i].maxVel)
			{
				continue;
			}
			// Keeps the direction but sets the speed to the cap. A body at rest stays at rest,
			// because the normalized zero vector is zero.
			objs[i].rb.velocity = objs[i].rb.velocity.normalized * objs[i].maxVel;
			DebugUtility.DrawArrow(objs[i].rb.position, objs[i].rb.velocity.normalized * objs[i].maxVel);
			// The upward push scales with the speed before correction.
			objs[i].rb.velocity += Vector3.up * magnitude * Time.deltaTime * addUpSpeed;
			if (disableFrictionDrag && objs[i].fFric != null)
			{
				// Both suspensions last noFricDuration seconds from now.
				objs[i].fFric.noFricUntil = Time.time + noFricDuration;
			}
			if (disableFeetParticle && objs[i].feetPart != null)
			{
				objs[i].feetPart.disableUntil = Time.time + noFricDuration;
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}
}
