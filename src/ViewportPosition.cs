/*
 * Places this object each frame at a fixed viewport point of a camera, where z is the world
 * distance in front of that camera.
 */
using System;
using UnityEngine;
using UnityScript;

[Serializable]
public class ViewportPosition : MonoBehaviour
{
	public Vector3 viewportPosition;
	public Camera sceneCamera;
	public bool useMainCamera = true;

	public virtual void Start()
	{
		if (useMainCamera) {
			sceneCamera = Camera.main;
		}
	}

	public virtual void Update()
	{
		transform.position = sceneCamera.ViewportToWorldPoint(viewportPosition);
	}

	public virtual void Main()
	{
	}
}
