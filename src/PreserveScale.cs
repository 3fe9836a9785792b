/*
 * Captures the local scale at Start and reapplies it late in every frame, overriding other scale
 * changes while useEditorScale is on.
 */
using System;
using UnityEngine;

[Serializable]
public class PreserveScale : MonoBehaviour
{
	public bool useEditorScale;
	public Vector3 defaultScale;
	public PreserveScale()
	{
		useEditorScale = true;
	}
	public virtual void Start()
	{
		defaultScale = transform.localScale;
	}
	public virtual void LateUpdate()
	{
		if (useEditorScale)
			transform.localScale = defaultScale;
	}
	public virtual void Main()
	{
		return;
	}
}
