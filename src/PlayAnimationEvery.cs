/*
 * Restarts an animation clip on this object each time its length plus every seconds has passed
 * since lastPlayed.
 */
using UnityEngine;

[System.Serializable] public class PlayAnimationEvery : MonoBehaviour {

	public AnimationClip animationClip;
	public float every;
	public float lastPlayed;
	
	public bool resetAnimation;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// With every 2, a 1-second clip and lastPlayed 5, it restarts once Time.time passes 8.
		if (Time.time > lastPlayed + every + GetComponent<Animation>()[animationClip.name].length) {
			GetComponent<Animation>()[animationClip.name].enabled = true;
			GetComponent<Animation>()[animationClip.name].weight = 1;
			GetComponent<Animation>()[animationClip.name].time = 0;
			lastPlayed = Time.time;
		}
		
		// One-shot flag, cleared after use.
		if (resetAnimation) {
			GetComponent<Animation>()[animationClip.name].time = 0;
			lastPlayed = Time.time;
			resetAnimation = false;
		}
	}
}
