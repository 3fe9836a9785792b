/*
 * Plays one still clip on an Animation found up the hierarchy, blending its weight in and out and
 * firing side effects when playback starts. Playback is requested through animationPlay, either
 * directly by Play or PlayNoSound or after a delay through playDelayed. On the start edge, Update
 * resets the clip state, locks movement and jumping for the clip's scaled length, can drop a held
 * object, plays random sounds and starts UV group and face animations. Each frame it also spawns
 * an optional prefab, stops the clip near its end unless holdPose pins it, brakes the rigidbody
 * and can trigger a delayed pick-up. LateUpdate reapplies a saved facing side while playing.
 */
using UnityEngine;

[System.Serializable]
public class PlayStillAnimation : MonoBehaviour {
public bool autoFindComponents = true;

[Space (30)]
public Animation animationComponent  ; 
public PickUpRigidbody pickUp  ; 
public SideMovement sideMovement  ; 
public JumpSwim jumpSwim  ; 
public Rigidbody brakeRigidbody  ; 

[Space (30)]
public ToggleBoolean playDelayed  ; 
public float delay =2; 

[Space (30)]
public ToggleBoolean animationPlay  ; 

[Space (30)]
public AnimationClip stillAnimation  ; 
public FloatLerp stillAnimationWeightControl  ; 
public int layer  ; 
public float playSpeed =1; 
public float blendSpeed =20; 
public float animationStartTime  ; 

[Space (30)]
public bool applyBrake =true; 
public float brake  ; 

[Space (30)]
public bool disableMovement  ; 
public int animSide  ; 
public bool holdCurrentSide  ; 
public bool disableJump  ; 

public bool dropObject  ; 

[Space (30)]
public bool holdPose  ; 
public float holdPoseAnimationNormalizedTime  ; 

[Space (30)]
public bool noSound  ; 
public AudioSource[] playSound  ; 
public float delaySound  ; 
public float playSoundTime  ; 
public bool playDelayedSound  ; 

[Space (20)]
public AudioSource[] secondarySound  ; 
public float delaySecondarySound  ; 
public float playSecondarySoundTime  ; 
public bool playDelayedSecondarySound  ; 

[Space (30)]
public bool forcePlay  ; 

[Space (30)]
public GameObject createPrefab  ; 
public GameObject prefabInstance  ; 
public Vector3 prefabOffset  ; 
public float createPrefabDelay  ; 

[Space (30)]
public UVGroupAnim[] useUVGroupAnim  ; // Animates UV Groups

[Space (30)]
public FaceAnim faceAnim  ; 
public int playFaceAnimID  ; 

[Space (30)]
public AnimationBlendMode blendMode  ; 

[Space (30)]
public Transform mixTranform  ; 
public Transform[] mixTransformSelect  ; 

[Space (30)]
public bool animationPicksUp  ; 
public bool pickedUp  ; 
public float pickDelay  ; 

public PickUpRigidbody pickupRB  ; 

[Space (30)]
public float disableAfterPlayDuration  ; 

/// <summary>
/// Replaces the Animation that Update drives; Update only searches for one itself while this field
/// is null.
/// </summary>
public virtual void SetAnimComp (Animation newAnimComp) {
    animationComponent  = newAnimComp; 
    return;
}

public virtual void Start () {
    // With autoFindComponents on, every reference below is overwritten by a search from this
    // transform, including ones set in the inspector.
    if (autoFindComponents) {
        animationComponent  = FindUtility.ReverseFindAnimation (this.transform); 
        pickUp  = FindUtility.ReverseFindPickUpRigidbody (this.transform); 
        sideMovement  = FindUtility.ReverseFindSideMovement (this.transform); 
        jumpSwim  = FindUtility.ReverseFindJumpSwim (this.transform); 
        brakeRigidbody  = FindUtility.ReverseFindRigidbody (this.transform); 
        
    }
    
    // The clip state is looked up by the clip's name, so the clip must already be part of this
    // Animation component.
    if (animationComponent  != null && stillAnimation  != null) animationComponent [stillAnimation  .name].blendMode = blendMode; 
    
    if (mixTranform  != null) animationComponent [stillAnimation  .name].AddMixingTransform (mixTranform) ; 
    
    if (mixTransformSelect  != null && mixTransformSelect.Length > 0) {
        for (var  i  = 0; i < mixTransformSelect.Length; i++) {
            // Passing false mixes only the listed transform and not its children, so each bone in
            // mixTransformSelect is added on its own.
            animationComponent [stillAnimation  .name].AddMixingTransform (mixTransformSelect [i] , false ) ; 
        }
        
    }
    
    // Starting toggledFalseTime at minus the duration makes the lockout check in Update compare
    // Time.time against 0, so nothing is blocked at scene start. Example: duration 1 gives -1 + 1
    // = 0.
    animationPlay.toggledFalseTime = -(disableAfterPlayDuration); 
    
    return;
}

public virtual void Update () {
    // Clears the one-shot pick-up flag whenever playback is off, so the next playback can pick up
    // again.
    if (!animationPlay.current) pickedUp=false; 
    
    playDelayed.Update () ; 
    // Once playDelayed has been true for delay seconds it hands over to animationPlay. Example:
    // toggled at 5.0 with delay 2, playback is requested on the first frame after 7.0.
    if (playDelayed.current && Time.time > playDelayed.toggledTrueTime + delay) {
        playDelayed.current =false; 
        animationPlay.current =true; 
    }
    
    if (animationComponent  == null) animationComponent  = FindUtility.ReverseFindAnimation (this.transform); 
    if (animationComponent  == null) return ;
    
    // Lockout after a playback ends: for disableAfterPlayDuration seconds after toggledFalseTime,
    // current is forced back to false before animationPlay.Update runs. Example: ended at 10 with
    // duration 1, any request before 11 is dropped.
    if (Time.time < animationPlay.toggledFalseTime + disableAfterPlayDuration) animationPlay.current =false; 
    animationPlay.Update () ; 
    
    // The weight moves toward its target at blendSpeed; the target is set to 1 on start and to 0
    // when playback ends.
    stillAnimationWeightControl.Lerp () ; 
    stillAnimationWeightControl.speed = blendSpeed; 
    
    // The state is disabled only after playback is off and the weight has faded below 0.1, so the
    // blend-out stays visible.
    if (animationComponent  != null && !animationPlay.current && !(stillAnimationWeightControl.current >= 0.1)) animationComponent [stillAnimation  .name].enabled = false; 
    
    // A prefab is spawned createPrefabDelay seconds into playback, but only while prefabInstance
    // is null, so no second copy is made while the earlier one still exists.
    if (createPrefab  != null && animationPlay.current && Time.time > animationPlay.toggledTrueTime + createPrefabDelay && prefabInstance  == null) {
        if (sideMovement  == null) sideMovement  = FindUtility.ReverseFindSideMovement (this.transform); 
        
        var  sideMovementSide  = 1; 
        if (sideMovement  != null) sideMovementSide  = sideMovement.currentSide; 
        
        prefabInstance  = (GameObject )Instantiate (createPrefab); 
        // The x offset is mirrored by the facing side. Example: offset (2, 1, 0) with side -1
        // places the prefab at position + (-2, 1, 0); side stays 1 when no SideMovement is found.
        prefabInstance.transform.position = this.transform.position + new Vector3 (prefabOffset  .x * sideMovementSide , prefabOffset  .y, prefabOffset  .z) ; 
        
        if (this.transform.parent  != null) {
            Vector3 prefabScale  = prefabInstance.transform.localScale; 
            // Flips the prefab horizontally when the parent is mirrored by a negative x scale,
            // keeping the prefab's own scale size.
            prefabScale.x = prefabInstance.transform.localScale.x * Mathf.Sign(this.transform.parent.localScale.x)  ; 
            prefabInstance.transform.localScale = prefabScale; 
        }
        
    }
    
    // Start branch, taken on the frame playback begins or when forcePlay is set; forcePlay is
    // cleared so it fires once.
    if (animationPlay.toggledTrue || forcePlay) {
        forcePlay =false; 
        
        stillAnimationWeightControl.target = 1; 
        
        if (animationComponent  != null) {
            animationComponent [stillAnimation  .name].enabled = true; 
            animationComponent [stillAnimation  .name].speed = playSpeed; 
            // Rewinding to 0 restarts the clip even if it was still fading out from an earlier
            // play.
            animationComponent [stillAnimation  .name].time = 0; 
            animationComponent [stillAnimation  .name].layer = layer; 
        }
        
        animationStartTime = Time.time; 
        
        // Records the side to hold; LateUpdate writes it back every frame while playing.
        if (holdCurrentSide && sideMovement  != null) animSide  = sideMovement.currentSide; 
        
        if (animationComponent  != null) {
            if (sideMovement  == null) sideMovement  = FindUtility.ReverseFindSideMovement (this.transform); 
            // Locks use length divided by playSpeed, matching the end check below.
            if (disableMovement && sideMovement  != null) sideMovement.disableMovementUntil = Time.time + animationComponent [stillAnimation  .name].length / playSpeed ; 
            if (jumpSwim  == null) jumpSwim  = FindUtility.ReverseFindJumpSwim (this.transform); 
            // Example: a 1.5 s clip at playSpeed 0.5 locks jumping for 3 s.
            if (disableJump && jumpSwim  != null) jumpSwim.disableJumpUntil = Time.time + animationComponent [stillAnimation  .name].length / playSpeed ; 
        }
        
        if (dropObject) {
            // The search covers the parent's GameObject and all its children, so a PickUpRigidbody
            // on a sibling is found too.
            if (pickUp  == null && this.transform.parent  != null) pickUp  = this.transform.parent.gameObject.GetComponentInChildren (typeof(PickUpRigidbody)) as PickUpRigidbody ; 
            if (pickUp  != null) pickUp.pickUp=false; 
        }
        
        if (!noSound) {
            if (playSound  != null && playSound.Length > 0) {
                // Random.value times the array length, truncated to int, picks the source; e.g.
                // 0.5 with 3 sources gives index 1. A nonzero delaySound defers the sound to the
                // check further down.
                if (delaySound  == 0) playSound [(int)(Random.value * playSound.Length)] .Play () ; else {
                    playDelayedSound =true; 
                    playSoundTime = Time.time + delaySound ; 
                }
                
            }
            
            if (secondarySound  != null && secondarySound.Length > 0) {
                if (delaySecondarySound  == 0) secondarySound [(int)(Random.value * secondarySound.Length)] .Play () ; else {
                    playDelayedSecondarySound =true; 
                    playSecondarySoundTime = Time.time + delaySecondarySound ; 
                }
                
            }
            
        }
        
        // Null entries are reported in the log only when this object has a parent; every other
        // entry starts playing.
        for (var  i=0; i<useUVGroupAnim.Length; i++) {
            if (useUVGroupAnim [i]  == null) {
                if (this.transform.parent  != null) Debug.Log ("Unused UV Group anim on: " + this.gameObject.name + " - of parent: " + this.transform.parent.name) ; 
                
            } else useUVGroupAnim [i] .playing.current =true; 
            
        }
        
        if (faceAnim  != null) faceAnim.PlayAnim (playFaceAnimID) ; 
        
    }
    
    if (!(noSound)) {
        // Delayed sounds fire on the first frame after their scheduled time, then the flag is
        // cleared so each plays once.
        if (playDelayedSound) if (!(Time.time <= playSoundTime)) {
            playSound [(int)(Random.value * playSound.Length)] .Play () ; 
            playDelayedSound = false; 
        }
        
        if (playDelayedSecondarySound) if (!(Time.time <= playSecondarySoundTime)) {
            secondarySound [(int)(Random.value * secondarySound.Length)] .Play () ; 
            playDelayedSecondarySound = false; 
        }
        
    }
    
    // noSound is cleared at the end of every Update, so PlayNoSound silences only the next run of
    // Update.
    noSound =false; 
    
    if (!holdPose) {
        // Example: a 2 s clip at playSpeed 1 with blendSpeed 20 is stopped 2 - 3/20 = 1.85 s after
        // start, leaving time for the fade.
        if (animationComponent  != null && Time.time > animationStartTime + animationComponent [stillAnimation  .name].length / playSpeed - 3/(blendSpeed)) //this says: when playing back, stop anim when it sytarted to blend out. (3 is a magic number for all to prevent too long fade out) 
        animationPlay.current =false; 
        // The fade-out target is set only on the frame playback turns off.
        if (animationPlay.toggledFalse) stillAnimationWeightControl.target = 0; 
    } else if (animationComponent  != null) animationComponent [stillAnimation  .name].normalizedTime=holdPoseAnimationNormalizedTime ; 
    
    // The state weight is written every frame from the lerped value, overriding any weight set
    // elsewhere on this state.
    if (animationComponent  != null) animationComponent [stillAnimation  .name].weight = stillAnimationWeightControl.current ; 
    
    if (applyBrake && animationPlay.current) {
        if (brakeRigidbody  == null) brakeRigidbody  = FindUtility.ReverseFindRigidbody (this.transform); 
        // Each frame the velocity moves a fraction deltaTime * brake toward zero; e.g. brake 10 at
        // 0.02 s per frame removes 20% of what remains.
        if (brakeRigidbody  != null) brakeRigidbody.velocity = Vector3.Lerp (brakeRigidbody.velocity , Vector3.zero , Time.deltaTime * brake ) ; 
    }
    
    // Pick-up happens once per playback, pickDelay seconds after it started; pickedUp blocks
    // repeats until playback ends.
    if (animationPicksUp) if (animationPlay.current) if (!pickedUp) {
        if (!(Time.time <= animationPlay.toggledTrueTime + pickDelay)) {
            pickupRB.pickUp =true; 
            pickedUp =true; 
        }
        
    }
    
    return;
}

public virtual void LateUpdate () {
    // LateUpdate runs after every Update, so the held side overrides any change made to
    // currentSide during this frame's Update calls.
    if (animationPlay.current) {
        if (sideMovement  != null) {
            if (holdCurrentSide) sideMovement.currentSide = animSide; 
        }
        
    }
    return;
}

/// <summary>
/// Starts playback with sound suppressed; the start branch in Update skips all sounds while noSound
/// is set.
/// </summary>
public virtual void PlayNoSound () {
    animationPlay.current =true; 
    noSound =true; 
    return;
}

/// <summary>
/// Starts playback by setting current and also the toggledTrue flag that the start branch in Update
/// checks.
/// </summary>
public virtual void Play () {
    animationPlay.current =true; 
    animationPlay.toggledTrue =true; 
    return;
}
}
