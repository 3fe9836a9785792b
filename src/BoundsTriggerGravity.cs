/*
 * Drops a platform after the tagged character stays inside its bounds long enough. Once every
 * non-null priorityFalls entry has triggered, time inside counts shakeBeforeFallDuration down,
 * which drives shakiness through multiplierCurve and a shake sound. When the countdown goes below
 * zero and active is set, targetRB gets gravity and setVelocity, the character's movement pauses,
 * debris spawns and a sound plays. When isGrounded.isGrounded turns true, the camera quakes and
 * the character shows worried frames.
 */
using UnityEngine;

[System.Serializable]
public class BoundsTriggerGravity : MonoBehaviour
{	
	
	public bool active = true;
	
	public bool center;
	public Bounds bounds;
	public Transform character;
	
	public bool triggered;
	public float lastTriggerTime;
	
	public Rigidbody targetRB;
	public Vector3 setVelocity = new Vector3(0, -8, 0);
	public float disableMovementDuration = 1;
	
	public p isGrounded;
	public bool wasGrounded;
	public Shakiness cameraShakiness;
	
	public bool scareCharacter = true;
	public UVFrameGroups frameGroups;
	public int eyesGroup;
	public int eyesWorriedFrame = 3;
	public int mouthGroup = 1;
	public int mouthWorriedFrame = 3;
	
	public SideMovement sideMovement;
	
	public float shakeBeforeFallDuration;
	public float sBF_DefaultDurection;
	public Shakiness shakiness;
	public AnimationCurve multiplierCurve;
	
	public GameObject createDebrisOnTrigger;
	public Vector3 debrisOffset;	
	
	public AudioSource triggerSound;
	public float shakeSoundMul = 1;
	public AudioSource shakeSound;
	
	public bool debug;
	
	public string playerTag = "Player";
	public Timer getCharTimer;
	
	public BoundsTriggerGravity[] priorityFalls;
	
	

	public virtual void Start()
	{
		if(Camera.main.transform.parent != null) cameraShakiness = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
		isGrounded = (p)GetComponentInChildren(typeof(p));
		// When targetRB is assigned, its component replaces the one found under this object, so
		// landing is read from the falling body.
		if(targetRB != null) isGrounded = (p)targetRB.gameObject.GetComponentInChildren(typeof(p));
		if(character != null) 
		{
			frameGroups = (UVFrameGroups)character.GetComponentInChildren(typeof(UVFrameGroups));
			sideMovement = (SideMovement)character.GetComponentInChildren(typeof(SideMovement));
		}
		
		if(getCharTimer.every == 0) getCharTimer.every = 2;
		GetPlayer();
		// The starting countdown is kept so the countdown can climb back to it when the character
		// leaves.
		sBF_DefaultDurection = shakeBeforeFallDuration;
	}	
	
	public virtual void GetPlayer()
	{
		GameObject obj = GameObject.FindGameObjectWithTag(playerTag);
		if(obj != null) 
		{
			character = obj.transform;
			frameGroups = (UVFrameGroups)character.GetComponentInChildren(typeof(UVFrameGroups));
			sideMovement = (SideMovement)character.GetComponentInChildren(typeof(SideMovement));
		}
	}
	
	public virtual void Update()
	{
		if(shakeSound != null && shakiness != null)
		{
			if(!shakeSound.isPlaying) shakeSound.Play();
			// The shake sound's volume follows the shake multiplier, so it is silent while the
			// multiplier is 0.
			shakeSound.volume = shakiness.multiplier * shakeSoundMul;
		}
		
		getCharTimer.Update();
		if(getCharTimer.current) GetPlayer();
		
		// This return comes before the bounds are shifted, so no center restore is needed on this
		// path.
		if(character == null || targetRB == null) return;
		var origCenter = bounds.center;
		if(center) bounds.center += transform.position;
		
		var fell = false;
		var allPriorityTriggered = true;
		// Null entries are skipped, and with no entries the platform may fall at once.
		for(int i = 0; i < priorityFalls.Length; i ++)
		{
			if(priorityFalls[i] == null) continue;
			if(!priorityFalls[i].triggered) allPriorityTriggered = false;
		}
		
		if(!triggered)
		if(allPriorityTriggered)
		{
			// Inside the bounds, the countdown drops by deltaTime; outside, it climbs back toward
			// the default at one unit per second. With a default of 1.5, staying 1 second leaves
			// 0.5, and leaving brings it back to 1.5 one second later.
			if(bounds.Contains(character.position)) 
				shakeBeforeFallDuration -= Time.deltaTime;
			else
				shakeBeforeFallDuration = Mathf.MoveTowards(shakeBeforeFallDuration, sBF_DefaultDurection, Time.deltaTime);
				
			// Shaking, from multiplierCurve at the remaining time, runs only while the countdown
			// is below its default.
			if(shakiness != null) 
				if(shakeBeforeFallDuration < sBF_DefaultDurection)
					shakiness.multiplier = multiplierCurve.Evaluate(shakeBeforeFallDuration);
				else
					shakiness.multiplier = 0;
					
			if(shakeBeforeFallDuration < 0) fell = true;
			
			// With active false, the countdown and shaking still run, but the platform never
			// falls.
			if(active)
			{
				if(fell)
				{
					if(shakiness != null)
						shakiness.multiplier = 0;
					
					lastTriggerTime = Time.time;
					// Nothing here clears triggered, so the fall happens once.
					triggered = true;
					if(triggerSound != null)
					if(triggerSound.enabled) triggerSound.Play();
					targetRB.useGravity = true;
					targetRB.isKinematic = false;
					targetRB.velocity = setVelocity;
					
					if(disableMovementDuration > 0)
						((SideMovement)character.GetComponentInChildren(typeof(SideMovement))).disableMovementUntil =
						Time.time + disableMovementDuration;
				
					if(createDebrisOnTrigger != null)
					{
						var debris = (GameObject)Object.Instantiate(createDebrisOnTrigger);
						debris.transform.position = transform.position + debrisOffset;
					}
				}
			}
		}
		bounds.center = origCenter;
		
		if(isGrounded != null)
		if(isGrounded.isGrounded && !wasGrounded)
		{
			if(cameraShakiness != null) cameraShakiness.lowQuake = true;
			
			if(scareCharacter)
			{
				if(frameGroups != null)
				{
					frameGroups.SetFrame(eyesGroup, eyesWorriedFrame);
					frameGroups.SetFrame(mouthGroup, mouthWorriedFrame);
				}
				// currentSide becomes -1 or 1 from the character's x relative to the platform:
				// character x 3 and platform x 5 give -1, and equal x gives 1.
				if(sideMovement != null) sideMovement.currentSide = (int)Mathf.Sign(character.position.x - targetRB.position.x);
			}
		}
		
		if(isGrounded != null) wasGrounded = isGrounded.isGrounded;
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}

}
