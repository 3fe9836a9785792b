/*
 * Fakes a moving shine by setting the material alpha from world position. It takes the sine of x
 * times posWaveLength.x plus y times posWaveLength.y, or the cosine when the scale object has a
 * negative x scale. The result is made absolute, raised to powCurve and floored at min.
 */
using System;
using UnityEngine;

[Serializable]
public class FakeAlphaShine : MonoBehaviour
{
	public Renderer rend;

	public Transform scaleObj;

	public bool scaleObj_useRoot;

	public Vector2 posWaveLength;

	public float min;

	public float powCurve;

	public FakeAlphaShine()
	{
		scaleObj_useRoot = true;
		posWaveLength = Vector2.one;
		min = 0.2f;
		powCurve = 1f;
	}

	public virtual void Start()
	{
		rend = (Renderer)GetComponent(typeof(Renderer));
	}

	public virtual void Update()
	{
		float shine = default(float);
		// With the flag on, the root is re-read every frame, so reparenting is picked up.
		if (scaleObj_useRoot) scaleObj = transform.root;
		int facing = 1;
		if (scaleObj != null) facing = (int)Mathf.Sign(scaleObj.localScale.x);
		if (facing > 0)
		{
			shine = Mathf.Sin(transform.position.x * posWaveLength.x + transform.position.y * posWaveLength.y);
		}
		else
		{
			shine = Mathf.Cos(transform.position.x * posWaveLength.x + transform.position.y * posWaveLength.y);
		}
		shine = Mathf.Abs(shine);
		shine = Mathf.Pow(shine, powCurve);
		// For example, a shine of 0.1 with powCurve 1 is raised to the floor of 0.2.
		shine = Mathf.Max(shine, min);
		Color color = rend.material.color;
		color.a = shine;
		rend.material.color = color;
	}

	public virtual void Main()
	{
	}
}
