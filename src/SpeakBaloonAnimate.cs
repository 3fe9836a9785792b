/*
 * Replays a speech balloon on a timer. While playEnabled is set, each playEvery tick after
 * disableUntil restarts the child PlayAnimation, resets the ColorAnimation start time and plays
 * one random enabled sound. Until slowDownUntil the interval is multiplied by slowMultiplier.
 */
using UnityEngine;

[System.Serializable]
public class SpeakBaloonAnimate : MonoBehaviour 
{
	public Timer playEvery;
	
	public PlayAnimation playScript;
	public ColorAnimation colorAnim;
	
	public bool playEnabled;
	
	public bool resetAnimOnEnable;

	public float disableUntil;

	public AudioSource[] soundList;
	
	public float defEvery;

	public float slowDownUntil;
	public float slowMultiplier = 2.3f;
	
	public virtual void Start ()
	{
		// Keeps the base interval so a slow-down can be undone. For example, every = 2 becomes 4.6
		// during a slow-down, then returns to 2.
		defEvery = playEvery.every;
		
		playScript = GetComponentInChildren(typeof(PlayAnimation)) as PlayAnimation;
		colorAnim = GetComponentInChildren(typeof(ColorAnimation)) as ColorAnimation;
	}

	public virtual void Update ()
	{
		//Slow down speak when needed
		if(Time.time < slowDownUntil) playEvery.every = defEvery * slowMultiplier;
		else playEvery.every = defEvery;
		
		//Update and control play / stop
		if(playEnabled) playEvery.Update();
		else playEvery.current = false;
		
		if(playEvery.current && Time.time > disableUntil)
		{
			playScript.playAgain = true;
			
			colorAnim.startTime = Time.time;
			
			if(soundList != null && soundList.Length > 0)
			{
				// Random.value can be exactly 1. With 3 sounds that gives index 3, which Min
				// clamps to 2.
				int soundId = Mathf.Min((int) (Random.value*soundList.Length), soundList.Length - 1);
			
				if(soundList[soundId] != null && soundList[soundId].enabled) soundList[soundId].Play();
			}
		}
	}
}
