/*
 * Box that can move with a transform; Glow tests glow particle positions against it.
 */
using System;
using UnityEngine;

[Serializable]
public class GlowFadeOutArea
{
	public Transform transformCenter;
	public Bounds bounds;
	public string transformName;
	public string transformTag;

	public virtual bool Contains(Vector3 pos)
	{
		var tempCenter = bounds.center;
		// bounds.center is treated as an offset from transformCenter and is restored after the
		// test, so calls don't add up.
		if(transformCenter != null) bounds.center = bounds.center + transformCenter.position;
		var rtn = bounds.Contains(pos);
		bounds.center = tempCenter;
		return rtn;
	}
}
