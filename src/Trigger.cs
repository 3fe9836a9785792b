using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Trigger : MonoBehaviour
{
	
	public PlayAnimation playAnim;	//If the object has this, play animation playback of stepping
	public Shakiness shake;			//If the object has this, make it shake while being stepped on
	
	public float stepTime;		//Time since step began
	public ToggleBoolean stepped;	//When passs step delay, trigger animations
	public float stepDelay = 0.3f;
	public bool stepping;
	public Bounds bounds;	//Set to make objects step
	public bool useTags = true;
	public string[] tagList;
	public Transform[] stepTransforms;
	public bool stepT_useEditorList;	//Keep stepTransforms script assigned in inspector rather than setting to tags
	
	public string fallingWeightTag = "Falling Weight";
	public Rigidbody[] enableRBGravity;		//Puts Rigidbody attached objects to these to physics non-kinematic
	public Vector3 setTriggerObjectVelocity = new Vector3(0,-2,0);
	public AudioSource slabSound;
	
	public bool enableUnstep;		//Can step go from true to false?

	public Timer getCharsTimer;		//Time between getting new object references with tags
	
	public bool debug;
	
	public virtual void Start () {
		playAnim = GetComponent<PlayAnimation>();
		shake = GetComponent<Shakiness>();
		
		if ( useTags )
			GetStepTransforms();
	}
	
	/// <summary>
	/// Rebuilds stepTransforms from every object carrying any tag in tagList. An object with two
	/// listed tags is added twice.
	/// </summary>
	public virtual void GetStepTransforms () {
		List<Transform> tagTransformList = new List<Transform>();
		for ( int x = 0 ; x < tagList.Length ; x++ ) {
			GameObject[] trans = GameObject.FindGameObjectsWithTag ( tagList[x] );
			for ( int t = 0 ; t < trans.Length ; t++ )
				tagTransformList.Add ( trans[t].transform );
		}
		stepTransforms = tagTransformList.ToArray ();
	}
	
	public virtual void Update () { 
		getCharsTimer.Update();
		if ( getCharsTimer.current && !stepT_useEditorList )
			GetStepTransforms();
		
		//	Update Stepping Object
		stepped.Update();
		// The bounds follow the plate each frame, so only their size set in the inspector matters.
		bounds.center = transform.position;
		stepping = false;
		for ( int x = 0 ; x < stepTransforms.Length ; x++ ) {
			// Tagged objects can be destroyed between refreshes, so null entries are skipped.
			if ( stepTransforms[x] == null )
				continue;
			if ( bounds.Contains ( stepTransforms[x].position ) )
				stepping = true;
		}
		// Standing charges stepTime; leaving drains it at one unit per second instead of resetting
		// it. A brief step-off does not lose all progress.
		if ( stepping )
			stepTime += Time.deltaTime;
		else
			stepTime = Mathf.MoveTowards ( stepTime, 0, Time.deltaTime );
		// Fires once stepTime passes stepDelay while still stepped on. With the default 0.3 this
		// takes about 0.3 s of continuous standing.
		if ( !stepped.current && !(stepTime <= stepDelay) && stepping ) {
			stepped.current = true;
			stepTime = 0;

			// Releases each linked weight: gravity on, a starting push, and its renderer shown.
			if ( enableRBGravity != null ) {
				for ( int x = 0 ; x < enableRBGravity.Length ; x++ ) {
					if ( enableRBGravity[x] == null )
						continue;
					enableRBGravity[x].useGravity = true;
					enableRBGravity[x].velocity = setTriggerObjectVelocity;
					Renderer rend = enableRBGravity[x].GetComponentInChildren<Renderer>();
					if ( rend != null )
						rend.enabled = true;
				}
			}
		}
		// Without enableUnstep the plate stays pressed for good once fired.
		if ( stepped.current && enableUnstep && !stepping ) {
			stepped.current = false;
			stepTime = 0;	
		}
		
		
		if ( playAnim != null ) {
			// Animation progress is seconds since the toggle, capped at 1. For example, 0.4 s
			// after firing it plays frame position 0.4.
			if ( stepped.current )
				playAnim.Set  ( Mathf.Min(1f,Time.time - stepped.toggledTrueTime), true );
			if ( !stepped.current )
				playAnim.SetSecondary ( 0,Mathf.Min(1f,Time.time - stepped.toggledFalseTime), true );
		}
		
		if ( stepped.toggledTrue && slabSound != null )
			slabSound.Play();
		if ( stepped.toggledFalse && slabSound != null )
			slabSound.Play();
		
		//	Update Optional Components
		if ( shake != null ) {
			// Shake builds up with stepTime before firing, and stops once the plate fires or
			// stepTime drains to zero.
			if ( !stepped.current )
				shake.multiplier = stepTime;
			else
				shake.multiplier = 0;
			if ( stepTime == 0 || stepped.current )
				shake.enabled = false;
			else
				shake.enabled = true;
		}
	}
	
	public virtual void OnCollisionStay ( Collision collision )	{
		// Physical contact also charges stepTime, on top of the bounds test in Update.
		stepTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Links the nearest weight with the fallingWeightTag. On equal distance the first one found is
	/// kept.
	/// </summary>
	public virtual void LinkToFallingWeight () { //Link to this trigger's fallingweight
		GameObject[] fallingWeights = GameObject.FindGameObjectsWithTag(fallingWeightTag);
		GameObject closestWeight = null;
		float bestDistance = Mathf.Infinity;

		//Find closest to this tigger					
		for ( int x = 0 ; x < fallingWeights.Length ; x++ ) 
		{
			float dist = Vector3.Distance(transform.position,fallingWeights[x].transform.position);
			if ( dist < bestDistance ) 
			{
				closestWeight = fallingWeights[x];
				bestDistance = dist;
			}
		}
		
		//Get and Set RigidBody and BoundsTrigger
		if ( closestWeight != null ){
			Rigidbody rb = closestWeight.GetComponentInChildren<Rigidbody>();
			if ( rb != null ) 
			{
				// The list is replaced only when a Rigidbody is found; otherwise the inspector
				// list stays.
				enableRBGravity = new Rigidbody[1];
				enableRBGravity[0] = rb;
			}
			
			BoundsTriggerGravity boundsTrigger = closestWeight.GetComponentInChildren<BoundsTriggerGravity>();
			// Switches off the weight's own bounds trigger, so only this plate releases it.
			if ( boundsTrigger != null ) 
				boundsTrigger.active = false;
		}
	}
	
	public virtual void OnDrawGizmosSelected () {
	}
}
