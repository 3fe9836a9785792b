using UnityEngine;

/*
	This script controls the hurt state, it disables movement and acts as a finite state machine of its own.
	Example scenario: Your character has entered the hurt state and the hurt animation is played.
	The hurt blend variable will cause a smooth transition into that animation. Then when the animation is finished the weight control
	will blend back towards the original build/main/idle/whatever animation.
*/
[System.Serializable] public class Hurt : MonoBehaviour
{
  //Put this script on the character's child
  //You may want to change these if you're moving this script
  public bool characterIsParent = true;
  public Transform character;
  //If enabled, no component references are necessary which
  //saves you time when writing/checking/debugging for mistakes.
  public bool autoFindComponents = true; 
  //If script is not autofinding components, drag npc references to these fields in the inspector
  public Animation animationComponent;
  public Rigidbody characterRigidbody;
  public SideMovement sideMovement;
  public JumpSwim jumpSwim;
  public PickUpRigidbody pickUp;
  public StopFrictionDrag dragFriction;
  public UVFrameGroups uvFrameGroups;
  //Says when the conditions have been met to enter the state
  public bool applyHurt;
  public ToggleBoolean hurt;
  public AnimationClip hurtClip;
  public FloatLerp hurtClipWeightControl;
  
  //This variable says on which layer to play the hurt animation. The higher the number the higher authority the animation gets.
  public int layer;
  public float hurtBlendSpeed;
  public float hurtStartTime;
  public float holdVelocity;
  public float disableMovementDuration = 2f;
  public float disablePickUpDuration = 4f;
  public float disableAfterHurtDuration = 2.5f;
  //This variable makes the enter state impossible for a certain period of time after activation.
  //It is used because we want the enter state to be activated once then disabled until the animation is finished or fun condition or something.
  public float disableUntil;
  
  //Optional
  public AudioSource[] hurtSounds;
  
  public virtual void SetAnimComp (Animation newAnimComp)
  {
    animationComponent = newAnimComp;
  }

  public virtual void Start ()
  {
    //this part detects the parent and fills the extern variables that arent assigned in the inspector. In the very first version i didn't have those variables declared outside of the parent's blocks.
    if (characterIsParent)	
      character = transform.parent;
    if (autoFindComponents) {
      animationComponent = (Animation) gameObject.GetComponentInChildren (typeof(Animation));
      characterRigidbody = (Rigidbody) gameObject.GetComponentInChildren (typeof(Rigidbody));
      sideMovement = (SideMovement) gameObject.GetComponentInChildren (typeof(SideMovement));
      jumpSwim = (JumpSwim) gameObject.GetComponentInChildren (typeof(JumpSwim));
      pickUp = (PickUpRigidbody) gameObject.GetComponentInChildren (typeof(PickUpRigidbody));
      dragFriction = (StopFrictionDrag) gameObject.GetComponentInChildren (typeof(StopFrictionDrag));
      uvFrameGroups = (UVFrameGroups) gameObject.GetComponentInChildren (typeof(UVFrameGroups));
      if (transform.parent != null) {
        if (animationComponent == null)
          animationComponent = (Animation) transform.parent.gameObject.GetComponentInChildren (typeof(Animation));
        if (characterRigidbody == null)
          characterRigidbody = (Rigidbody) transform.parent.gameObject.GetComponentInChildren (typeof(Rigidbody));
        if (sideMovement == null)
          sideMovement = (SideMovement) transform.parent.gameObject.GetComponentInChildren (typeof(SideMovement));
        if (jumpSwim == null)
          jumpSwim = (JumpSwim) transform.parent.gameObject.GetComponentInChildren (typeof(JumpSwim));
        if (pickUp == null)
          pickUp = (PickUpRigidbody) transform.parent.gameObject.GetComponentInChildren (typeof(PickUpRigidbody));
        if (dragFriction == null)
          dragFriction = (StopFrictionDrag) transform.parent.gameObject.GetComponentInChildren (typeof(StopFrictionDrag));
        if (uvFrameGroups == null)
          uvFrameGroups = (UVFrameGroups) transform.parent.gameObject.GetComponentInChildren (typeof(UVFrameGroups));
      }
    }
  }

  //This procedure (function) is called in every frame.
  public virtual void Update ()
  {
    // Must run before the toggledTrue/toggledFalse checks below so they see this frame's edge; the
    // lerp runs with last frame's speed because speed is assigned after it.
    hurt.Update();
    hurtClipWeightControl.Lerp();
    hurtClipWeightControl.speed = hurtBlendSpeed;
    
    if (hurt.toggledTrue) {
      // A retrigger inside the cooldown is swallowed by forcing current back to false, so
      // toggledTrue can fire again only after disableUntil.
      if (Time.time < disableUntil) {
      	hurt.current = false;
      } else {
        // Cooldown measured from this entry, e.g. at Time.time 10 with 2.5 the state cannot
        // re-enter before 12.5.
        disableUntil = Time.time + disableAfterHurtDuration;
  			hurtClipWeightControl.target = 1;
  			if (animationComponent != null) {	
  				animationComponent[hurtClip.name].enabled = true;
  				// Rewinding to zero restarts the clip on every accepted hit, even if it was still
  				// fading out.
  				animationComponent[hurtClip.name].time = 0;
  				animationComponent[hurtClip.name].layer = layer; 
  			}
  			hurtStartTime = Time.time;
  			
        if (sideMovement != null)
          sideMovement.disableMovementUntil = Time.time + disableMovementDuration;
        if (jumpSwim != null)
          jumpSwim.disableJumpUntil = Time.time + disableMovementDuration;
        if (pickUp != null) {
          // Whatever is carried is dropped first, then pickup stays blocked for
          // disablePickUpDuration (4 by default), longer than movement.
          pickUp.Drop();
          pickUp.disableUntil = Time.time + disablePickUpDuration;
        }
      }
  	}
  	
  	if (hurt.toggledFalse) {
  		hurtClipWeightControl.target = 0;
  	}
  	
  	//Makes sure to return to idle if there's no animation component. 
  	//Also returns to default if the animation is for some reason disabled

  	if (animationComponent != null && hurt.current && Time.time > hurtStartTime + animationComponent[hurtClip.name].length - 1/(hurtBlendSpeed) || animationComponent == null) {
  		hurt.current = false;
  	}
  	
  	//This says which animation should be visible during the state. This one fades in at the beginning and fades out at the end.
  	if (hurt.current) {
      if (animationComponent != null)
  			animationComponent[hurtClip.name].weight = hurtClipWeightControl.current;
  		if (characterRigidbody)
  			characterRigidbody.velocity = Vector3.Lerp(characterRigidbody.velocity, Vector3.zero, Time.deltaTime*holdVelocity);
  		if (dragFriction != null)
  			dragFriction.BreakDrag();
  		if (uvFrameGroups != null) {
  			uvFrameGroups.SetFrame("Eyes", "Closed");
  			uvFrameGroups.SetFrame("Mouth", "Angry");
  		}
  	}
  	
    if (hurt.toggledFalse && uvFrameGroups != null)
    {
      uvFrameGroups.SetFrame("Eyes", "Open");
      uvFrameGroups.SetFrame("Mouth", "Closed");
    }
  	
  	if (hurt.toggledTrue && hurtSounds != null && hurtSounds.Length > 0)
  	  hurtSounds[(int)(UnityEngine.Random.value*hurtSounds.Length)].Play();
  }
}
