/*
 * Negates the local x scale every LateUpdate, so the mirroring alternates from one frame to the
 * next.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class FlipTransform : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		var invertScale = transform.localScale.x * -1;
		var scale = transform.localScale;
		scale.x = invertScale;
		transform.localScale = scale;
	}
}
