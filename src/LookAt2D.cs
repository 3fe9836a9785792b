/*
 * Turns this object about the world Z axis by the angle from it to a target in the XY plane, or
 * passes that angle to a hinge joint's spring. Start stores the default world and local rotations
 * and the parent's starting heading, then may replace the target with a flagged SetParams object.
 * LateUpdate works out the angle every frame. It first resets the rotation to the stored default,
 * so that RotateAround applies an absolute angle instead of adding to last frame's angle.
 * Inspector options flip, offset, mirror, clamp and smooth the angle.
 */
using System;
using UnityEngine;

[Serializable]
public class LookAt2D : MonoBehaviour
{
	[Header("-------------Input-------------")]
	public Transform target;

	public bool autoFindWithTag;

	public string targetTag = "Player";

	[Space(30f)]
	public bool negativeAngle;

	public bool invertX;

	public bool invertY;

	public bool multiplyByRootXScaleSign;

	public float angleOffset;

	public float angleOffsetOnNegativeScale;

	public bool localAngle;

	[Space(30f)]
	public bool useRoot = true;

	public Transform charRoot;

	[Space(30f)]
	public bool smoothAngle;

	public float smoothAngleSpeed = 5f;

	[Space(30f)]
	public float handleAngle;

	public float defaultHandleAngle;

	[Space(30f)]
	public bool clamp;

	public float clampMin;

	public float clampMax;

	[Space(30f)]
	public HingeJoint useHingeJoint;

	[Header("-------------Values-------------")]
	public float angle;

	public Quaternion defaultRotation;

	public Quaternion defaultLocalRotation;

	public float smoothAngleVal;

	public virtual void Start()
	{
		if (autoFindWithTag)
		{
			GetTarget();
		}
		if (useRoot)
		{
			charRoot = transform.root;
		}
		defaultLocalRotation = transform.localRotation;
		defaultRotation = transform.rotation;
		if (transform.parent != null)
		{
			Vector3 parentRight = transform.parent.TransformPoint(Vector3.right);
			// World heading in degrees of the parent's X axis at start. LateUpdate compares later
			// headings with it, so only the parent's turn since Start is taken out.
			defaultHandleAngle = Mathf.Atan2(parentRight.y - transform.parent.position.y, parentRight.x - transform.parent.position.x) * Mathf.Rad2Deg;
		}
		// A SetParams object flagged lookAt2DTarget replaces any target found by tag, and only the
		// first flagged one is used.
		SetParams[] setParams = SetParams.GetSetParams(base.gameObject);
		for (int i = 0; i < setParams.Length; i++)
		{
			if (setParams[i].lookAt2DTarget)
			{
				target = setParams[i].transform;
				break;
			}
		}
	}

	/// <summary>
	/// Picks the nearest object with targetTag. An existing target is kept unless a candidate is
	/// strictly closer, and an empty search leaves the target unchanged.
	/// </summary>
	public virtual void GetTarget()
	{
		GameObject[] candidates = GameObject.FindGameObjectsWithTag(targetTag);
		for (int i = 0; i < candidates.Length; i++)
		{
			if (target == null)
			{
				target = candidates[i].transform;
				continue;
			}
			float dist1 = Vector3.Distance(transform.position, target.transform.position);
			float dist2 = Vector3.Distance(transform.position, candidates[i].transform.position);
			if (dist1 <= dist2)
			{
				continue;
			}
			target = candidates[i].transform;
		}
	}

	public virtual void LateUpdate()
	{
		if (target == null)
		{
			GetTarget();
		}
		// If no tagged object exists, nothing is rotated this frame.
		if (!(target == null))
		{
			float dx = target.position.x - transform.position.x;
			float dy = target.position.y - transform.position.y;
			if (invertX)
			{
				dx = 0f - dx;
			}
			if (invertY)
			{
				dy = 0f - dy;
			}
			// Atan2 gives -180 to 180 degrees; for example dx = 0 and dy = 1 give 90.
			float targetAngle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
			if (negativeAngle)
			{
				targetAngle = 0f - targetAngle;
			}
			float scaleSign = 1f;
			// Mirrors the angle when the root's X scale is negative. With no charRoot the sign
			// stays 1.
			if (multiplyByRootXScaleSign)
			{
				if (charRoot != null)
				{
					scaleSign = Mathf.Sign(charRoot.localScale.x);
				}
				targetAngle *= scaleSign;
			}
			if (localAngle && transform.parent != null)
			{
				if (!useHingeJoint)
				{
					// With a hinge joint the transform is left to physics, so it is only reset
					// when there is no hinge.
					transform.localRotation = defaultLocalRotation;
				}
				Vector3 parentRight = transform.parent.TransformPoint(Vector3.right);
				handleAngle = Mathf.Atan2(parentRight.y - transform.parent.position.y, parentRight.x - transform.parent.position.x) * Mathf.Rad2Deg;
				// DeltaAngle gives the shortest signed turn. For example, default 10 and now 350
				// give -20. It is subtracted because the local rotation already inherits the
				// parent's turn.
				float parentTurn = Mathf.DeltaAngle(defaultHandleAngle, handleAngle);
				targetAngle -= parentTurn;
			}
			else if (!useHingeJoint)
			{
				transform.rotation = defaultRotation;
			}
			targetAngle += angleOffset;
			// scaleSign is negative only when multiplyByRootXScaleSign is on and the root is
			// mirrored.
			if (scaleSign < 0f)
			{
				targetAngle += angleOffsetOnNegativeScale;
			}
			if (clamp)
			{
				targetAngle = Mathf.Clamp(targetAngle, clampMin, clampMax);
			}
			if (smoothAngle)
			{
				// Smoothing only affects the angle used by RotateAround; the hinge branch below
				// gets the unsmoothed targetAngle.
				angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * smoothAngleSpeed);
			}
			else
			{
				angle = targetAngle;
			}
			if (useHingeJoint != null)
			{
				// JointSpring is a struct, so it is copied, changed and assigned back.
				JointSpring spring = useHingeJoint.spring;
				spring.targetPosition = targetAngle;
				useHingeJoint.spring = spring;
			}
			else
			{
				// Turns about the object's own position, starting from the default rotation
				// restored above.
				transform.RotateAround(transform.position, Vector3.forward, angle);
			}
		}
	}
}
