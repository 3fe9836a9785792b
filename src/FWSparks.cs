/*
 * Schedules and spawns firework sparks. Setting explode queues sparkAmount timed entries, spaced
 * sparkRate apart, with color and scale graded from the start values to the end values.
 * FixedUpdate instantiates each entry once its time has passed. The emitter also swings about the
 * z axis every frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class FWSpark
{
	/// <summary>
	/// This is the absolute Time.time after which the spark is spawned.
	/// </summary>
	public float triggerTime;

	public Color color;

	public Vector3 scale;

	public FWSpark(float newTime)
	{
		triggerTime = newTime;
	}
}

[Serializable]
public class FWSparks : MonoBehaviour
{
	public GameObject sparksPrefab;

	public bool explode;

	public float explodeTime;

	public int sparkAmount;

	public float sparkRate;

	public Array sparks;

	public Quaternion defaultRotation;

	public float occilateAngle;

	public float occilateRange;

	public float occilateSpeed;

	public Color startColor;

	public Color endColor;

	public Vector3 startScale;

	public Vector3 endScale;

	public FWSparks()
	{
		sparks = new Array();
		startScale = Vector3.one;
		endScale = Vector3.one;
	}

	public virtual void Start()
	{
		defaultRotation = transform.rotation;
	}

	public virtual void Update()
	{
		// The rotation is reset before applying the sine swing, so the angle stays within plus or
		// minus occilateRange instead of accumulating.
		transform.rotation = defaultRotation;
		occilateAngle = Mathf.Sin(Time.time * occilateSpeed) * occilateRange;
		transform.RotateAround(transform.position, Vector3.forward, occilateAngle);
		if (explode)
		{
			explodeTime = Time.time;
			for (int i = 0; i < sparkAmount; i++)
			{
				FWSpark spark = new FWSpark(Time.time + i * sparkRate);
				// t runs evenly from 0 to 1, so five sparks get 0, 0.25, 0.5, 0.75 and 1. A single
				// spark uses the start values.
				float t = sparkAmount > 1 ? i * 1f / (sparkAmount - 1) : 0f;
				spark.color = Color.Lerp(startColor, endColor, t);
				spark.scale = Vector3.Lerp(startScale, endScale, t);
				sparks.Push(spark);
			}
			explode = false;
		}
	}

	public virtual void FixedUpdate()
	{
		// The loop runs backward so that RemoveAt does not skip the entry after a removed one.
		for (int i = sparks.length - 1; i >= 0; i--)
		{
			FWSpark spark = sparks[i] as FWSpark;
			if (Time.time > spark.triggerTime)
			{
				CreateSpark(spark.color, spark.scale);
				sparks.RemoveAt(i);
			}
		}
	}

	public virtual void CreateSpark(Color color, Vector3 scale)
	{
		GameObject spark = (GameObject)UnityEngine.Object.Instantiate(sparksPrefab, transform.position, transform.rotation);
		// The spark prefab must have a ColorAnimation in its children.
		spark.GetComponentInChildren<ColorAnimation>().multiplyColor = color;
		spark.transform.localScale = scale;
	}

	public virtual void Main()
	{
	}
}
