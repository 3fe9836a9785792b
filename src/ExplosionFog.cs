/*
 * Plays a fog burst when explode turns on. It shows the renderer and drives the scroll speed and
 * material alpha from two curves over the elapsed time, then switches explode off and hides the
 * renderer.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplosionFog : MonoBehaviour
{
	[Header("---------------Comps-----------------")]
	public ScrollMaterial scrollMat;

	public Renderer rend;

	[Header("----------------Input-------------------")]
	public AnimationCurve speedCurve;

	public AnimationCurve alphaCurve;

	public ToggleBoolean explode;

	public bool useOneTimeAndDestroy;

	[Space(30f)]
	public bool alternate;

	[Header("------------------Values--------------")]
	public float duration;

	public virtual void Start()
	{
		scrollMat = (ScrollMaterial)GetComponent(typeof(ScrollMaterial));
		rend = (Renderer)GetComponent(typeof(Renderer));
		// The duration is the last key time of whichever curve ends later, so curves ending at 1.2
		// and 0.8 give 1.2. Each curve needs at least one key.
		float time = speedCurve.keys[speedCurve.length - 1].time;
		float time2 = alphaCurve.keys[alphaCurve.length - 1].time;
		duration = Mathf.Max(time, time2);
	}

	public virtual void Update()
	{
		explode.Update();
		if (explode.current)
		{
			if (Time.time < explode.toggledTrueTime + duration)
			{
				rend.enabled = true;
				float time = Time.time - explode.toggledTrueTime;
				scrollMat.speed.x = speedCurve.Evaluate(time);
				// alternate mirrors the scroll direction. It is set by AlternateSide, which also
				// mirrors the local x position.
				if (alternate) scrollMat.speed.x = scrollMat.speed.x * -1;
				Color color = rend.material.color;
				color.a = alphaCurve.Evaluate(time);
				rend.material.color = color;
			}
			else explode.current = false;
		}
		else rend.enabled = false;
		// In one-shot mode the object is destroyed when explode switches off after the burst.
		if (useOneTimeAndDestroy && explode.toggledFalse) UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void AlternateSide()
	{
		alternate = true;
		float x = transform.localPosition.x * -1;
		Vector3 localPosition = transform.localPosition;
		localPosition.x = x;
		transform.localPosition = localPosition;
	}

	public virtual void Main()
	{
	}
}
