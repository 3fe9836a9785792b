/*
 * Plays impact sounds, with optional camera quakes, when the object lands or, with sideBounce,
 * hits something at the side. Update measures speed and looks for rising edges on the grounded
 * flag and on the left and right touch toggles. Hits above minSpeedBig go to HardBounce and hits
 * above minSpeed go to NormalBounce. Both pick a random AudioSource and vary its pitch around the
 * value saved in Start.
 */
using UnityEngine;

[System.Serializable]
public class BounceSound : MonoBehaviour
{
	public p isGrounded;
	public bool wasGrounded;
	public AudioSource[] soundList;
	public float pitchVary = 0.1f;
	public float[] defaultPitch;
	public bool useTransform;
	public Vector3 prevPos;
	public Rigidbody rb;
	public float minSpeed;
	public float minSpeedBig = 2;
	public bool sideBounce;
	public SideDetection sideDetection;
	public ToggleBoolean leftTouch;
	public ToggleBoolean rightTouch;
	public bool quake;
	public Shakiness cameraShakiness;
	public AudioSource[] soundListBig;
	
	public virtual void Start()
	{
		isGrounded = FindUtility.ReverseFindIsGrounded(transform);
		sideDetection = FindUtility.ReverseFindSideDetection(transform);
		rb = GetComponentInChildren<Rigidbody>();
		if(soundList != null) defaultPitch = new float[soundList.Length];
		// Base pitches are saved before any bounce changes them, so each random offset starts from
		// the original pitch and offsets never add up.
		for(int i = 0; i < defaultPitch.Length; i ++) defaultPitch[i] = soundList[i].pitch;
		if(Camera.main.transform.parent != null) cameraShakiness = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
	}

	public virtual void Update()
	{
		//Velocity/Distance and speed
		float speed = 0.0f;
		if(rb != null) speed = rb.velocity.magnitude;
		else
		{
			// Without a Rigidbody, speed is the distance moved since the last frame divided by
			// deltaTime, and the floor on deltaTime avoids dividing by zero.
			speed = (transform.position - prevPos).magnitude;
			speed /= Mathf.Max(0.00001f, Time.deltaTime);
			prevPos = transform.position;
		}
		
		//SideBounce
		if(sideBounce && sideDetection != null)
		{
			rightTouch.current = sideDetection.IsRightSideBlocked();
			leftTouch.current = sideDetection.IsLeftSideBlocked();
			leftTouch.Update();
			rightTouch.Update();
			
			// On a side hit, a speed above minSpeedBig plays a hard bounce only when soundListBig
			// has entries; a speed between the two thresholds plays a normal one.
			if(leftTouch.toggledTrue || rightTouch.toggledTrue)
			{	
				if(soundListBig.Length > 0)
					if(speed > minSpeedBig)
				{
						HardBounce();
				}
				
				if(speed > minSpeed && speed < minSpeedBig)
				{
					NormalBounce();
				}
			}
		}

		bool playedSoundOnBig = false;
		//Just Landed
		if(isGrounded.isGrounded && !wasGrounded )
		{
			if(speed > minSpeedBig)
			{
				HardBounce();
				playedSoundOnBig = true;
			}
		}
			
		// A hard landing sets playedSoundOnBig, so the same landing does not also play a normal
		// bounce.
		if(!playedSoundOnBig)
		{
			if(isGrounded.isGrounded && !wasGrounded 
			&& soundList != null 
			&& soundList.Length > 0
			)
			{
				if(speed > minSpeed)
					NormalBounce();
			}
		}
		
		//Update variables
		wasGrounded = isGrounded.isGrounded;
	}

	public virtual void NormalBounce()
	{
		if(soundList != null 
		&& soundList.Length > 0
		)
		{
			var rand = (int)(Random.value * soundList.Length);
			// Pitch is the saved default plus up to pitchVary either way: 0.9 to 1.1 for a default
			// of 1 and a pitchVary of 0.1.
			soundList[rand].pitch = defaultPitch[rand] + Random.Range(-pitchVary, pitchVary);
			soundList[rand].Play();
		}
		if(quake && cameraShakiness != null) cameraShakiness.lowQuake = true;

		
	}
	
	/// <summary>
	/// When soundListBig is empty, plays a pitch-varied sound from soundList instead.
	/// </summary>
	public virtual void HardBounce()
	{
		if(soundListBig != null
		&& soundListBig.Length > 0
		)
		{
			var rand = (int)(Random.value * soundListBig.Length);
			soundListBig[rand].Play();	
		}
		else if(soundList != null 
		&& soundList.Length > 0
		)
		{
			var rand = (int)(Random.value * soundList.Length);
			soundList[rand].pitch = defaultPitch[rand] + Random.Range(-pitchVary, pitchVary);
			soundList[rand].Play();	
		}
		if(quake && cameraShakiness != null) cameraShakiness.highQuake = true;


	}

	public virtual void Main()
	{
	}
}
