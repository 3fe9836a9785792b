/*
 * Shrinks the object linearly from its starting scale to zero over shrinkTime seconds, destroying
 * it afterwards when destroyOnShrink is set.
 */
using UnityEngine;

[System.Serializable] public class ShrinkParticleOverTime : MonoBehaviour {

	public float shrinkTime;
	public bool destroyOnShrink = true;
	
	private float startTime;
	private Vector3 startScale;
	// Use this for initialization
	void Start () {
		startScale = transform.localScale;
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (destroyOnShrink) {
			
			if (Time.time > startTime + shrinkTime)
				Destroy(gameObject);
			
		}

		// Lerp clamps, so a surviving object stays at zero.
		transform.localScale = Vector3.Lerp(startScale, Vector3.zero, (Time.time - startTime) / shrinkTime);
	}
}
