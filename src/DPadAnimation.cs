/*
 * Tilts this object from two smoothed axis values whose targets are set by other code. Each target
 * is clamped to -1..1 and scaled by pushAngle degrees.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DPadAnimation : MonoBehaviour
{
	public FloatSmoothDamp horizontalAxis;
	public FloatSmoothDamp verticalAxis;
	public float rotationTime;
	public Vector2 pushAngle;
	private Quaternion defaultRotation;

	public virtual void Start()
	{
		defaultRotation = transform.localRotation;
	}

	public virtual void Update()
	{
		horizontalAxis.time = rotationTime;
		verticalAxis.time = rotationTime;
		horizontalAxis.target = Mathf.Clamp(horizontalAxis.target, -1f, 1f);
		verticalAxis.target = Mathf.Clamp(verticalAxis.target, -1f, 1f);
		horizontalAxis.SmoothDamp();
		verticalAxis.SmoothDamp();
		// Resetting first keeps the tilt absolute instead of accumulating each frame; vertical 1
		// with pushAngle.y 20 tilts -20 degrees about local X.
		transform.localRotation = defaultRotation;
		transform.Rotate(new Vector3(-verticalAxis.current * pushAngle.y, -horizontalAxis.current * pushAngle.x, 0), Space.Self);
	}

	public virtual void Main()
	{
	}
}
