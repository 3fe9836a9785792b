/*
 * Gathers scene rigidbodies on a timer and, each physics step, pushes this object's own rigidbody
 * toward every gathered body within range. The pull is shaped by forceCurve. It can aim at a named
 * child transform of each body instead of the body itself. GetRBs fills rbs, and rbs_Bone in
 * parallel when targeting bones. FixedUpdate reads both arrays and skips all work until rbs is
 * filled. It also raises inRange when any target comes within rangeTrigger and mirrors that flag
 * onto trigger_ImplodeEffect.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RB_Attract : MonoBehaviour
{
	public Rigidbody thisRB;

	[Space(20f)]
	public Rigidbody[] rbs;

	public string[] tagFilter;

	public Timer getTimer;

	[Space(20f)]
	public bool targetBone;

	public string boneName;

	public Transform[] rbs_Bone;

	[Space(20f)]
	public float range;

	public AnimationCurve forceCurve;

	public float force;

	[Space(20f)]
	public float rangeTrigger;

	public ToggleBoolean inRange;

	public ImplodeEffect trigger_ImplodeEffect;

	public RB_Attract()
	{
		range = 5f;
		force = 20f;
		rangeTrigger = 0.5f;
	}

	public virtual void GetRBs()
	{
		Rigidbody[] allRBs = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
		// A null or empty filter keeps every rigidbody found.
		if (tagFilter == null || tagFilter.Length == 0)
		{
			rbs = allRBs;
		}
		else
		{
			UnityScript.Lang.Array matches = new UnityScript.Lang.Array();
			for (int i = 0; i < allRBs.Length; i++)
			{
				for (int j = 0; j < tagFilter.Length; j++)
				{
					if (allRBs[i].gameObject.tag == tagFilter[j])
					{
						matches.Add(allRBs[i]);
						// Stops at the first matching tag so a body listed under several filter
						// tags is added once.
						break;
					}
				}
			}
			// Converts the untyped list into the Rigidbody[] that FixedUpdate indexes.
			rbs = matches.ToBuiltin(typeof(Rigidbody)) as Rigidbody[];
		}
		if (targetBone)
		{
			// Slot i belongs to rbs[i]; a body with no matching child keeps a null slot, which
			// FixedUpdate skips.
			rbs_Bone = new Transform[rbs.Length];
			for (int i = 0; i < rbs.Length; i++)
			{
				Transform[] children = rbs[i].GetComponentsInChildren<Transform>();
				for (int j = 0; j < children.Length; j++)
				{
					// Case-insensitive substring match; the first hit in GetComponentsInChildren
					// order wins, and that order can include the body's own transform.
					if (children[j].name.ToLower().Contains(boneName.ToLower()))
					{
						rbs_Bone[i] = children[j];
						break;
					}
				}
			}
		}
	}

	public virtual void Start()
	{
		thisRB = (Rigidbody)GetComponent(typeof(Rigidbody));
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current)
		{
			this.GetRBs();
		}
	}

	public virtual void FixedUpdate()
	{
		// Cleared every step so the flag reflects only bodies found close during this step.
		inRange.current = false;
		if (rbs != null && thisRB != null)
		{
			for (int i = 0; i < rbs.Length; i++)
			{
				// Skips this object's own rigidbody so it never pulls toward itself.
				if (rbs[i] == thisRB)
				{
					continue;
				}
				float distance = Mathf.Infinity;
				float strength = default(float);
				if (!targetBone)
				{
					distance = Vector3.Distance(transform.position, rbs[i].transform.position);
					// Falls linearly from 1 at zero distance to 0 at range. With range 5 and
					// distance 2, strength is 0.6 and the curve is sampled at 0.4. At distance 5
					// or more, no force is applied.
					strength = Mathf.Max(0f, range - distance) / range;
					if (!(strength <= 0f))
					{
						thisRB.AddForce((rbs[i].transform.position - transform.position).normalized * forceCurve.Evaluate(1f - strength) * force);
					}
				}
				else if (rbs_Bone[i] != null)
				{
					distance = Vector3.Distance(transform.position, rbs_Bone[i].transform.position);
					strength = Mathf.Max(0f, range - Vector3.Distance(transform.position, rbs_Bone[i].transform.position)) / range;
					if (!(strength <= 0f))
					{
						thisRB.AddForce((rbs_Bone[i].transform.position - transform.position).normalized * forceCurve.Evaluate(1f - strength) * force);
					}
				}
				// A skipped bone leaves distance at infinity, which never counts as within rangeTrigger.
				if (!inRange.current && !(distance >= rangeTrigger))
				{
					inRange.current = true;
				}
			}
		}
		// Called once per step, after every body has had a chance to set the flag.
		inRange.Update();
		if (trigger_ImplodeEffect != null)
		{
			trigger_ImplodeEffect.imploding = inRange.current;
		}
	}

	public virtual void Main()
	{
	}
}
