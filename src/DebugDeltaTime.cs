/*
 * Logs the frame time in seconds every frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DebugDeltaTime : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		Debug.Log(Time.deltaTime);
	}

	public virtual void Main()
	{
	}
}
