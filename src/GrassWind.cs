/*
 * Sets or adds to GrassFlow's masterValue on each physics step with a wind value. The value is the
 * product of two sine waves whose phase depends on time and this object's x position, so patches
 * at different x sway out of step.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GrassFlow))]
public class GrassWind : MonoBehaviour
{
	public ApplyMode applyMode;
	public bool onlyPositive;
	private GrassFlow grassFlowScript;
	public float sinSpeedA;
	public float sinSpeedB;
	public float waveSizeA;
	public float waveSizeB;
	public float curve;
	public float offset;
	public GrassWind()
	{
		this.onlyPositive = true;
	}
	
	public virtual void Start()
	{
		this.grassFlowScript = (GrassFlow)this.GetComponent(typeof(GrassFlow));
	}
	
	public virtual void FixedUpdate()
	{
		float wind = 0f;
		wind = Mathf.Sin(Time.time * this.sinSpeedA + this.transform.position.x / this.waveSizeA + this.offset) * Mathf.Sin(Time.time * this.sinSpeedB + this.transform.position.x / this.waveSizeB + this.offset);
		// Raises the magnitude to the power curve but keeps the sign: with curve 2, 0.5 becomes
		// 0.25 and -0.5 becomes -0.25.
		wind = Mathf.Pow(Mathf.Abs(wind), this.curve) * Mathf.Sign(wind);
		if (this.onlyPositive)
		{
			wind = Mathf.Abs(wind);
		}
		Debug.DrawRay(this.transform.position, Vector3.up * wind, Color.Lerp(Color.blue, Color.red, (wind + 1) * 0.5f));
		if (this.applyMode == ApplyMode.absolute)
		{
			this.grassFlowScript.masterValue = wind;
		}
		else
		{
			if (this.applyMode == ApplyMode.additive)
			{
				this.grassFlowScript.masterValue += wind;
			}
		}
		return;
	}
}
