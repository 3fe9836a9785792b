/*
 * Drives a looping AudioSource from movement speed: volume, and optionally pitch, ease toward
 * values taken from the Rigidbody's or the transform's speed. With enableSleep, the sound stops
 * when the object is nearly still.
 */
using UnityEngine;

[System.Serializable]
public class VelocityVolume : MonoBehaviour
{
	public AudioSource loopingAudio;
	public Rigidbody movingRB;
	
	public bool useTransformSpeed;
	
	public float volumeMultiplier = 0.5f;
	public float volumeChangeSpeed = 5;
	public Vector3 previousPos;
	
	public bool changePitch;
	public AnimationCurve pitchCurve;
	public float pitchChangeSpeed;
	public float minSpeed;
	
	public bool enableSleep;
	public float sleepSpeed = 0.1f;
	public float awakeSpeed = 0.3f;
	public float dontSleepUntil;
	
	
	public virtual void Start()
	{
		if(loopingAudio == null) loopingAudio = GetComponent<AudioSource>();
	}
	
	public virtual void Update()
	{
		//get total speed
		var totalVel = 0.0f;
		if(movingRB != null) totalVel = movingRB.velocity.magnitude;
		// When useTransformSpeed is set, the transform's speed replaces the Rigidbody's speed.
		if(useTransformSpeed) 
		{
			totalVel = (transform.position - previousPos).magnitude / Time.deltaTime;
			previousPos = transform.position;		
		}
		// Speed below minSpeed counts as zero. Speed 2 with minSpeed 0.5 and volumeMultiplier 0.5
		// gives a volume target of 0.75.
		totalVel -= minSpeed;
		totalVel = Mathf.Max(0, totalVel);
		
		//enable sleep
		if(enableSleep)
		if(Time.time > dontSleepUntil)
		{
			// Stopping below sleepSpeed and restarting above awakeSpeed leaves a gap between the
			// two. After a restart, the check waits one clip length so Play does not restart the
			// sound every frame.
			if(totalVel < sleepSpeed) loopingAudio.Stop();
			if(totalVel > awakeSpeed) 
			{
				loopingAudio.Play();
				dontSleepUntil = Time.time + loopingAudio.clip.length;
			}
		}
		
		//set volume
		loopingAudio.volume = Mathf.Lerp
		(
			loopingAudio.volume, 
			totalVel * volumeMultiplier, 
			Time.deltaTime * volumeChangeSpeed
		);
		
		//set pitch
		if(changePitch)
		loopingAudio.pitch = Mathf.Lerp
		(	
			loopingAudio.pitch, 
			pitchCurve.Evaluate(totalVel), 
			Time.deltaTime * pitchChangeSpeed
		);
				
	}

	public virtual void Main()
	{
	}

}
