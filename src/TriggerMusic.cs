/*
 * Fades from gameMusic to music while the tagged character is inside bounds or forceBossMusic is
 * set, and fades back otherwise. Each frame, the target volumes and blendSpeed are passed to the
 * two FloatLerp fields, and their current values are written to the sources.
 */
using UnityEngine;

[System.Serializable]
public class TriggerMusic : MonoBehaviour
{
	
	public AudioSource music;
	public AudioSource gameMusic;
	public string playerTag = "Player";
	public Transform character;
	
	public bool center;
	public bool triggerBossMusic;
	public Bounds bounds;
	
	public bool useUntriggerBounds;
	public Bounds unTriggerBounds;
	
	public float desiredMusicVolume = 0.15f;
	public float desiredGameMusicVolume = 0.3f;
	
	public Timer getCharTimer;
	
	public float blendSpeed = 5f;
	
	public bool forceBossMusic = false;
	
	public FloatLerp musicVol;
	public FloatLerp gameMusicVol;
	
	public virtual void Start()
	{
		if(getCharTimer.every == 0) getCharTimer.every = 4;
	}	
	
	public virtual void GetPlayer()
	{
		GameObject obj = GameObject.FindGameObjectWithTag(playerTag);
		if(obj != null) character = obj.transform;
	}
	
	public virtual void Update()
	{
		getCharTimer.Update();
		if(getCharTimer.current) GetPlayer();
		
		// With center set, both boxes are shifted by this object's position for the test and
		// restored afterwards.
		var origBoundsCenter = bounds.center;
		var origUnTriggerBoundsCenter = unTriggerBounds.center;
		if(center) 
		{
			bounds.center += transform.position;
			unTriggerBounds.center += transform.position;
		}
		// Without a character, the previous state is kept. With unTriggerBounds, entering bounds
		// sets the flag and entering unTriggerBounds clears it, and the clear wins when both boxes
		// contain the character.
		if(character != null)
		if(!useUntriggerBounds) 
		{
			triggerBossMusic = bounds.Contains(character.position);
		}
		else
		{
			if(bounds.Contains(character.position))  triggerBossMusic = true;
			if(unTriggerBounds.Contains(character.position))  triggerBossMusic = false;
		}
		bounds.center = origBoundsCenter;
		unTriggerBounds.center = origUnTriggerBoundsCenter;
		
		if(triggerBossMusic || forceBossMusic)
		{
			musicVol.target = desiredMusicVolume;
			gameMusicVol.target = 0;
			// music is started when it is needed but is only faded, never stopped, when the
			// character leaves.
			if(!music.isPlaying) music.Play();
		}
		else
		{
			musicVol.target = 0;
			gameMusicVol.target = desiredGameMusicVolume;
		}

		musicVol.speed = blendSpeed;
		gameMusicVol.speed = blendSpeed;
		
		musicVol.Lerp();
		gameMusicVol.Lerp();
		
		music.volume = musicVol.current;
		gameMusic.volume = gameMusicVol.current;
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}

}
