/*
 * Drives the object's scale from a curve over elapsed time, multiplied by its starting scale or by
 * one, then by multiplier.
 */
using UnityEngine;

[System.Serializable] public class ScaleOverTime : MonoBehaviour {

	public AnimationCurve scaleCurve;
	
	public bool useDefaultScale;
	public Vector3 defaultScale;
	
	private float startTime;
	public bool resetStartTimeNow;

	public float speed = 1;
	public float multiplier = 1;
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		// Overwrites any inspector value with the scale at start.
		defaultScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (resetStartTimeNow) {
			resetStartTimeNow = false;
			startTime = Time.time;
		}
		
		// With speed 2, half a second in reads the curve at 1.
		if (useDefaultScale)
			transform.localScale = defaultScale * scaleCurve.Evaluate((Time.time - startTime) * speed);
		else
			transform.localScale = Vector3.one * scaleCurve.Evaluate((Time.time - startTime) * speed);
		
		transform.localScale = transform.localScale * multiplier;
	}
}
