/*
 * Faces an object along its horizontal motion by setting the sign of its x scale each frame.
 * Moving toward +x makes scale.x negative and moving toward -x makes it positive; invert swaps
 * this.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleMovingSide : MonoBehaviour
{
	public float prevXPos;
	public bool invert;
	public float deadZone;
	public ScaleMovingSide()
	{
	}
	public virtual void Start()
	{
		return;
	}
	public virtual void Update()
	{
		float movDis = transform.position.x - prevXPos;
		prevXPos = transform.position.x;
		// deadZone is a speed: e.g. moving 0.01 units in 0.02 s is 0.5 per second, so a deadZone
		// of 1 leaves the scale alone. A zero deltaTime is skipped to avoid dividing by it.
		if ((Time.deltaTime != 0) && (!(Mathf.Abs(movDis) / Time.deltaTime <= deadZone)))
		{
			float val;
			Vector3 tmpScale;
			val = Mathf.Abs(transform.localScale.x) * -Mathf.Sign(movDis);
			tmpScale = transform.localScale;
			tmpScale.x = val;
			transform.localScale = tmpScale;
			if (invert)
			{
				float val2;
				Vector3 tmpScale2;
				val2 = -transform.localScale.x;
				tmpScale2 = transform.localScale;
				tmpScale2.x = val2;
				transform.localScale = tmpScale2;
			}
		}
	}
	public virtual void Main()
	{
		return;
	}
}
