/*
 * Plays one randomly chosen AudioSource at a random pitch within randomPitchRange. A play happens
 * after delay on start, whenever playTimer fires while its every is nonzero, or when a tagged
 * object enters bounds. Trigger objects are collected again by tag whenever getTimer is current,
 * and playSound turns the per-frame in-bounds test into a single play on entry.
 */
using UnityEngine;

[System.Serializable]
public class PlayRandomSound : MonoBehaviour
{
	public AudioSource[] soundList;
	public bool allInChildren;
	
	[Space(20)]
	public bool playOnStart = true;
	public float delay;
	
	[Space(20)]
	public Timer playTimer;
	
	[Space(20)]
	public Vector2 randomPitchRange = new Vector2(1, 1);
	
	[Space(20)]
	public bool playOnBounds;
	
	public bool disableBoundsAfterPlay;
	public bool boundsDisabled;
	
	public Bounds bounds;
	public Bounds enableBounds;
	public Transform[] triggerObjs;
	public string[] searchTags;
	
	public Timer getTimer;
	public ToggleBoolean playSound;
	
	
	public virtual void GetTriggerObjs()
	{
		if(searchTags != null)
		{
			// Replaces triggerObjs with the transforms of all objects found for each tag in
			// searchTags.
			var tempList = new UnityScript.Lang.Array();
			for(int i = 0; i < searchTags.Length; i ++)
			{
				var objs = GameObject.FindGameObjectsWithTag(searchTags[i]);
				for(int j = 0; j < objs.Length; j ++) tempList.Add(objs[j].transform);
			}
			triggerObjs = (Transform[])tempList.ToBuiltin(typeof(Transform));
		}
	}
	
	public virtual void Start()
	{
		if(allInChildren)
			soundList = GetComponentsInChildren<AudioSource>();
		Reset();
		
		if(playSound == null) playSound = new ToggleBoolean();
		if(getTimer == null) getTimer = new Timer();
		if(playTimer == null) playTimer = new Timer();
	}

	
	public virtual void Update()
	{
		//get timer
		getTimer.Update();
		if(getTimer.current) GetTriggerObjs();
		
		//play timer
		if(playTimer.every != 0)
		{
			playTimer.Update();
			if(playTimer.current) PlaySound();	
		}
		
		//play on bounds
		if(playOnBounds)
		{
			// The in-bounds state is worked out fresh each frame, and Play runs only when
			// playSound reports toggledTrue.
			playSound.current = false;
			if(getTimer != null && bounds != null)
			for(int i = 0; i < triggerObjs.Length; i ++)
			{
				if(triggerObjs[i] == null) continue;
				if(!boundsDisabled && bounds.Contains(triggerObjs[i].position - transform.position)) 
				{
					playSound.current = true;
					// disableBoundsAfterPlay keeps the bounds off until an object enters
					// enableBounds. That check runs second, so an object inside both boxes turns
					// them back on.
					if(disableBoundsAfterPlay) boundsDisabled = true;
				}
				if(enableBounds.Contains(triggerObjs[i].position - transform.position)) boundsDisabled = false;
			}
		}
		
		playSound.Update();
		if(playSound.toggledTrue) Play();
	}

	/// <summary>
	/// Works like PlaySound() but also sets the volume and skips null entries.
	/// </summary>
	public virtual void PlaySound(float volume)
	{
		var rand = (int)(Random.value * soundList.Length);
		if(soundList [rand] != null)
		{
			soundList[rand].volume = volume;
			soundList[rand].pitch = Random.Range(randomPitchRange.x, randomPitchRange.y);
			if(soundList[rand].enabled)
				soundList[rand].Play();	
		}
	}

	public virtual void Reset()
	{
		if(playOnStart) Invoke("PlaySound", delay);	
	}

	public virtual void PlaySound()
	{
		// With the default range (1,1) the pitch stays 1, and a disabled source is skipped without
		// a sound.
		var rand = (int)(Random.value * soundList.Length);
		soundList[rand].pitch = Random.Range(randomPitchRange.x, randomPitchRange.y);
		if(soundList[rand].enabled) soundList[rand].Play();
	}

	public virtual void Play()
	{
		Invoke("PlaySound", delay);	
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}

}
