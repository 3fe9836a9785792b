/*
 * Each physics step, yaws the object about its own vertical axis by rotationCurve evaluated at its
 * x distance from the camera. That camera is the main camera unless useMainCamera is off.
 */
using System;
using UnityEngine;

[Serializable]
public class FaceCameraFix : MonoBehaviour
{
	public Transform sceneCamera;

	public bool useMainCamera;

	public AnimationCurve rotationCurve;

	private float deltaXPosition;

	public ApplyMode applyMode;

	private Quaternion defaultRotation;

	public FaceCameraFix()
	{
		useMainCamera = true;
	}

	public virtual void Start()
	{
		if (useMainCamera)
		{
			sceneCamera = Camera.main.transform;
		}
		defaultRotation = base.transform.localRotation;
	}

	public virtual void FixedUpdate()
	{
		deltaXPosition = base.transform.position.x - sceneCamera.position.x;
		// Absolute mode restarts from the start rotation so the turn doesn't pile up across steps.
		if (applyMode == ApplyMode.absolute)
		{
			base.transform.localRotation = defaultRotation;
		}
		base.transform.RotateAround(base.transform.position, Vector3.up, rotationCurve.Evaluate(deltaXPosition));
	}

	public virtual void Main()
	{
	}
}
