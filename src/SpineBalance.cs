/*
 * Tilts a chain of spine and head bones each frame so the body leans with the slope it stands on
 * and with horizontal acceleration. Start does three things: it resolves the grounded-state
 * component and the acceleration source, picks the bones (by the autofindByName substrings or by
 * the default spine/head match), and records their local rest rotations. Update restores those
 * rest rotations. LateUpdate then builds a target angle, smooths it into currentAngle and spreads
 * it evenly over the bones. The tilt is therefore applied to a freshly restored pose rather than
 * stacking on the previous frame's tilt.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class SpineBalance : MonoBehaviour
{

	public bool autoFindComponents = true;

	public p isGroundedScript;

	public RigidbodyAccelerationInfo rigidbodyAccelerationScript;

	public string[] autofindByName;

	public Transform[] spineTransforms;

	public Quaternion[] spineDefaultRot;

	public float smoothTime = 0.2f;

	public float multiplier = 1f;

	public float maxAngle = 20f;

	public float currentAngle;

	public float targetAngle;

	public float angleOffset;

	public float angleVelocity;

	public int side;

	public float horizontalInertiaMultiplier = 10f;

	public float maxInertiaAngle = 40f;

	public bool disable;

	/// <summary>
	/// Collects every Transform under the parent, the parent included, whose lowercased name
	/// contains "spine" or "head", in hierarchy order; transform.parent must not be null.
	/// </summary>
	public virtual void GetSpine()
	{
		UnityScript.Lang.Array found = new UnityScript.Lang.Array();
		Transform[] children = transform.parent.GetComponentsInChildren<Transform>();
		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].name.ToLower().Contains("spine") || children[i].name.ToLower().Contains("head"))
			{
				found.Push(children[i]);
			}
		}
		spineTransforms = (found.ToBuiltin(typeof(Transform)) as Transform[]);
	}

	public virtual void Start()
	{
		if (autoFindComponents)
		{
			isGroundedScript = (p)GetComponentInChildren(typeof(p));
			rigidbodyAccelerationScript = (RigidbodyAccelerationInfo)GetComponentInChildren(typeof(RigidbodyAccelerationInfo));
			if (transform.parent != null)
			{
				if (isGroundedScript == null)
				{
					isGroundedScript = (p)transform.parent.gameObject.GetComponentInChildren(typeof(p));
				}
				if (rigidbodyAccelerationScript == null)
				{
					rigidbodyAccelerationScript = (RigidbodyAccelerationInfo)transform.parent.gameObject.GetComponentInChildren(typeof(RigidbodyAccelerationInfo));
				}
			}
			// When an autofindByName array is assigned, AutoGetSpine replaces spineTransforms,
			// even if the inspector already filled it.
			if (!RuntimeServices.EqualityOperator(autofindByName, null))
			{
				AutoGetSpine();
			}
		}
		// GetSpine is only the fallback when no bone list exists at all; an empty array counts as
		// set and leaves the component with no bones.
		if (RuntimeServices.op_Equality(spineTransforms, null))
		{
			GetSpine();
		}
		// Rest rotations are captured once here, in local space, so Update can undo each frame's
		// tilt before LateUpdate applies a new one.
		spineDefaultRot = new Quaternion[spineTransforms.Length];
		for (int i = 0; i < spineTransforms.Length; i++)
		{
			spineDefaultRot[i] = spineTransforms[i].localRotation;
		}
	}

	/// <summary>
	/// Matches names as case-insensitive substrings with the patterns as the outer loop, so bones
	/// are grouped by pattern order and a bone matching two patterns is listed, and tilted, twice.
	/// </summary>
	public virtual void AutoGetSpine()
	{
		Transform[] children = transform.parent.GetComponentsInChildren<Transform>();
		UnityScript.Lang.Array found = new UnityScript.Lang.Array();
		for (int i = 0; i < autofindByName.Length; i++)
		{
			for (int j = 0; j < children.Length; j++)
			{
				if (children[j].name.ToLower().Contains(autofindByName[i].ToLower()))
				{
					found.Push(children[j]);
				}
			}
		}
		spineTransforms = (found.ToBuiltin(typeof(Transform)) as Transform[]);
	}

	/// <summary>
	/// spineDefaultRot must stay index-aligned with spineTransforms, so changing the bone list
	/// after Start also needs the rest array rebuilt.
	/// </summary>
	public virtual void Update()
	{
		for (int i = 0; i < spineTransforms.Length; i++)
		{
			if (!(spineTransforms[i] == null))
			{
				spineTransforms[i].localRotation = spineDefaultRot[i];
			}
		}
	}

	public virtual void LateUpdate()
	{
		bool isGrounded = isGroundedScript.isGrounded;
		Vector3 floorNormal = isGroundedScript.floorNormal;
		// side is +1 or -1 from the sign of the parent's X scale, so a mirrored character leans
		// the mirrored way; Mathf.Sign returns 1 for a zero scale.
		side = (int)Mathf.Sign(base.transform.parent.localScale.x);
		Vector3 acceleration = rigidbodyAccelerationScript.GetAcceleration();
		if (isGrounded)
		{
			// Degrees between the floor normal and this object's up vector; Rad2Deg converts
			// radians to degrees. On flat ground with an upright body this gives 0.
			targetAngle = Mathf.DeltaAngle(Mathf.Atan2(floorNormal.x, floorNormal.y) * Mathf.Rad2Deg, Mathf.Atan2(base.transform.up.x, base.transform.up.y) * Mathf.Rad2Deg);
			// Example: a 30 degree difference with multiplier 1 and maxAngle 20 clamps to 20, then
			// becomes -20 when side is -1.
			targetAngle *= multiplier;
			targetAngle = Mathf.Clamp(targetAngle, 0f - maxAngle, maxAngle);
			targetAngle *= side;
		}
		else
		{
			targetAngle = 0f;
		}
		// This inertia term applies in the air too. Example: an acceleration.x of -3 with side 1
		// adds 3 * -1 * 1 * 10 = -30 degrees. The cap on |acceleration.x| is applied before the
		// multiplier, so it only bites above 40 and the term can reach 400 degrees.
		targetAngle += Mathf.Min(Mathf.Abs(acceleration.x), maxInertiaAngle) * Mathf.Sign(acceleration.x) * side * horizontalInertiaMultiplier;
		targetAngle += angleOffset;
		// SmoothDamp eases toward the target over roughly smoothTime seconds, with angleVelocity
		// carrying its state between frames.
		currentAngle = Mathf.SmoothDamp(currentAngle, targetAngle, ref angleVelocity, smoothTime);
		if (!disable)
		{
			for (int i = 0; i < spineTransforms.Length; i++)
			{
				if (!(spineTransforms[i] == null))
				{
					// Each bone turns about its own position around -Z by an equal share, e.g.
					// four bones and currentAngle 20 give 5 degrees each, and child bones inherit
					// their parents' turn.
					spineTransforms[i].RotateAround(spineTransforms[i].position, -Vector3.forward, currentAngle / spineTransforms.Length);
				}
			}
		}
	}
}
