/*
 * Drives the blend weights of a character's run, skid, push, climb-slope and almost-fall clips on
 * one Animation component, using state read each frame from SideMovement, SideDetection,
 * isGroundedScript and the Rigidbody. Start gathers components from the parent's hierarchy, builds
 * the slope blend curve and collects the scene's stair colliders. Update then sets weight targets,
 * smooths them with SmoothDamp and writes them to the clip states. SetAnimationValues runs near
 * the start of each Update to assign layers and to enable only states whose weight is above 0.05.
 * On state changes it also switches UV frame groups for the leg, eyes and mouth.
 */
using UnityEngine;

[System.Serializable]
public class SideMovementAnimation : MonoBehaviour {
public bool autoFindComponents = true; 

[Space (30)]
public p isGroundedScript  ; 
public SideDetection sideDetection  ; 
public SideMovement sideMovementScript  ; 
public IdleAnimation idleAnimationScript  ; 
public Crouch crouch  ; 
public Rigidbody characterRigidbody  ; 

public Animation animationComponent  ; 

[Space (30)]
public AnimationClip idleAnimation  ; 
public AnimationClip runAnimation  ; 
public AnimationClip skidAnimation  ; 
public AnimationClip pushAnimation  ; 
public AnimationClip climbSlopeAnimation  ; 
public AnimationClip almostFallAnimation  ; 

[Space (30)]
public int layer  = 1; 
public int skidLayer  = 5; 

[Space (30)]
public float runAnimationSpeed  = 1; 
public float runAnimationSpeedIncreaseFactor  = 0.3f; 

[Space (30)]
public bool useFrameGroups  ; 
public UVFrameGroups frameGroups  ; 

[Space (30)]
public bool crouching  ; 

/// <summary>
/// Static, so all instances share one blend time; it is not serialized, so its value comes only
/// from this initializer or from code.
/// </summary>
[System.NonSerialized]
[UnityEngine.SpaceAttribute(30)]
 static public float blendTime  = 0.05f; 
/// <summary>
/// Side values compared with currentSide below: -1 is left and 1 is right.
/// </summary>
[System.NonSerialized]
[UnityEngine.SpaceAttribute(30)]
 static public int left  = -1; 
[System.NonSerialized]
 static public int right  = 1; 

[Space (30)]
public float currentRunWeight  ; 
public float targetRunWeight  ; 
public float runWeightVelocity  ; 

[Space (30)]
public float skidVel  = 0.2f; 
public float currentSkidWeight  ; 
public float targetSkidWeight  ; 
public float skidWeightVelocity  ; 

[Space (30)]
public FloatSmoothDamp pushAnimationWeight  ; 

public FloatSmoothDamp climbSlopeAnimationWeight  ; 

[Space (30)]
public FloatSmoothDamp almostFallAnimationWeight  ; 
public int almostFallLayer  ; 
public ToggleBoolean almostFalling  ; 
public bool stairsCancelAlmostFalling  ; 

[Space (30)]
AnimationCurve  slopeBlendCurve  ; 
/// <summary>
/// Angles where the climb weight leaves 0 and reaches 1; they are read only once, when Start builds
/// the curve.
/// </summary>
public float slopeAnimationAngleStart  = 20; 
public float slopeAnimationAngleEnd  = 45; 

[Space (30)]
public float lastFlipTime  ; 

[Space (30)]
public bool isGrounded  ; 
public float slopeAngle  ; 

[Space (30)]
public ToggleBoolean isRunning  ; 
public ToggleBoolean pushing  ; 
public int side  ; 
public float currentRunTargetSpeed  ; 

[Space (30)]
public StairCollider stairCloseby  ; 
/// <summary>
/// Stairs closer than this, in world units, count as near and cancel the almost-fall blend.
/// </summary>
public float nearStairDistance  = 6; 
public StairCollider[] allStairs  ; 

[Space (30)]
public Bounds[] almostFallBounds  ; 

[Space (30)]
public bool cancelAnimations  ; 

[Space (30)]
public Timer getStairsTimer  ; 

[Space (30)]
public AnimSecondary secondary  ; 

[Space (30)]
public bool debug  ; 

public virtual void SetAnimComp (Animation newAnimComp) {
    animationComponent  = newAnimComp; 
    return;
}

public virtual void Start () {
    // Each lookup searches the parent's GameObject and all its children and fills only fields
    // still null, so inspector assignments are kept.
    if (autoFindComponents && this.transform.parent  != null) {
        if (animationComponent  == null) animationComponent  = this.transform.parent.gameObject.GetComponentInChildren (typeof(Animation)) as Animation ; 
        if (idleAnimationScript  == null) idleAnimationScript  = this.transform.parent.gameObject.GetComponentInChildren (typeof(IdleAnimation)) as IdleAnimation ; 
        if (isGroundedScript  == null) isGroundedScript  = this.transform.parent.gameObject.GetComponentInChildren (typeof(p)) as p ; 
        if (sideDetection  == null) sideDetection  = this.transform.parent.gameObject.GetComponentInChildren (typeof(SideDetection)) as SideDetection ; 
        if (sideMovementScript  == null) sideMovementScript  = this.transform.parent.gameObject.GetComponentInChildren (typeof(SideMovement)) as SideMovement ; 
        if (characterRigidbody  == null) characterRigidbody  = this.transform.parent.gameObject.GetComponentInChildren (typeof(Rigidbody)) as Rigidbody ; 
        if (crouch  == null) crouch  = this.transform.parent.GetComponentInChildren (typeof(Crouch)) as Crouch ; 
        if (secondary  == null) secondary  = this.transform.parent.GetComponentInChildren (typeof(AnimSecondary)) as AnimSecondary ; 
    }
    
    SetAnimationValues () ; 
    
    //Create push weight smoothdamp object with referencing of weight when created with new (otherwise there will be a reference error)
    if (pushAnimation  != null) {
        pushAnimationWeight = new FloatSmoothDamp () ; 
        pushAnimationWeight.time = blendTime; 
    }
    
    // Unlike push and climb, the almost-fall weight object is not recreated here, so its
    // serialized instance is used.
    if (almostFallAnimation  != null) almostFallAnimationWeight.time = blendTime; 
    
    if (climbSlopeAnimation  != null) {
        climbSlopeAnimationWeight = new FloatSmoothDamp () ; 
        // Climbing blends at twice the base time, so it eases in more slowly than pushing.
        climbSlopeAnimationWeight.time = blendTime * 2; 
    }
    
    slopeBlendCurve = new AnimationCurve () ; 
    
    // Keys at 0 and at slopeAnimationAngleStart both hold 0, then the curve rises to 1 at
    // slopeAnimationAngleEnd; zero tangents make the rise an ease-in-out. Example with 20 and 45:
    // an angle of 30 gives t = 0.4 and weight 3t² - 2t³ ≈ 0.35.
    Keyframe[]  keys = new Keyframe [3] ; 
    keys [0] = new Keyframe (0, 0) ; 
    keys [1] = new Keyframe (slopeAnimationAngleStart, 0) ; 
    keys [2] = new Keyframe (slopeAnimationAngleEnd, 1) ; 
    keys [0].outTangent = 0; 
    keys [1].inTangent = 0; 
    keys [1].outTangent = 0; 
    keys [2].inTangent = 0; 
    
    slopeBlendCurve.keys = keys ; 
    
    GetStairs () ; 
    // Start fills the stair list once; later refreshes come from getStairsTimer in Update, whose
    // every field is set to 3 when left at 0.
    if (getStairsTimer.every == 0) getStairsTimer.every =3; 
    
    return;
}

public virtual void GetStairs () {
    // Scene-wide search; entries whose objects are later destroyed compare equal to null and are
    // skipped in Update.
    allStairs = Object.FindObjectsOfType<StairCollider> () ; 
    return;
}

public virtual void Update () {
    float  secondaryBlend  = 0; 
    // secondaryBlend is subtracted from the run weight below, so a secondary animation takes
    // weight away from running.
    if (secondary  != null) secondaryBlend  = secondary.blend.current; 
    
    getStairsTimer.Update () ; 
    if (getStairsTimer.current) GetStairs () ; 
    
    // Nothing below runs without an Animation; the stair refresh above still does.
    if (animationComponent  == null) return ;
    
    stairCloseby  = null ; 
    
    // stairCloseby ends as the last stair in array order within nearStairDistance, not necessarily
    // the nearest; it stays null when none is in range.
    for (var  i  = 0; i < allStairs.Length; i++) {
        if (allStairs [i]  == null) {
            continue ;
        }
        
        if (!(Vector3.Distance (this.transform.position , allStairs [i] .transform.position ) >= nearStairDistance )) stairCloseby  = allStairs [i] ; 
    }
    
    SetAnimationValues () ; 
    
    // Snapshot of movement state that every decision below uses this frame.
    isGrounded = isGroundedScript.IsGrounded () ; 
    isRunning.current = sideMovementScript.isRunning ; 
    side = sideMovementScript.currentSide ; 
    currentRunTargetSpeed = sideMovementScript.smoothRunSpeed.current ; 
    slopeAngle = isGroundedScript.slopeAngle ; 
    
    isRunning.Update () ; 
    // The leg frame switches only on the edges of isRunning, not every frame.
    if (isRunning.toggledTrue && useFrameGroups) frameGroups.SetFrame ("Right Leg", "Side") ; 
    if (isRunning.toggledFalse && useFrameGroups) frameGroups.SetFrame ("Right Leg", "Front") ; 
    
    if (isRunning.current) {
        // Pushing when SideMovement reports it or the side being faced is blocked; run weight then
        // drops to 0 and the push clip takes over.
        if (sideMovementScript.isPushing || (sideDetection.IsLeftSideBlocked () && side == left) || (sideDetection.IsRightSideBlocked () && side == right)) {
            pushing.current = true; 
            targetRunWeight = 0; 
            
            if (climbSlopeAnimation  != null) climbSlopeAnimationWeight.target = 0; 
            if (pushAnimation  != null) pushAnimationWeight.target = 1; 
        } else {
            pushing.current = false; 
            
            if (climbSlopeAnimation  != null) {
                // side multiplies the angle, so the same slope gives a positive input facing one
                // way and a negative one facing the other; negative inputs give 0 because the
                // curve clamps before its first key. Example: 30 facing right gives about 0.35, so
                // run targets 0.65.
                climbSlopeAnimationWeight.target = slopeBlendCurve.Evaluate (slopeAngle * side) ; 
                // Crouching forces the full climb pose, which leaves the run target at 0.
                if (crouching) climbSlopeAnimationWeight.target = 1; 
                targetRunWeight = 1 - climbSlopeAnimationWeight.target; 
            } else targetRunWeight = 1; 
            
            if (pushAnimation  != null) pushAnimationWeight.target = 0; 
        }
        
    } else {
        pushing.current = false; 
        targetRunWeight = 0; 
        
        if (climbSlopeAnimation  != null) climbSlopeAnimationWeight.target = 0; 
        if (pushAnimation  != null) pushAnimationWeight.target = 0; 
    }
    
    pushing.Update () ; 
    if (pushing.toggledTrue && useFrameGroups) {
        frameGroups.SetFrame ("Eyes", "Closed") ; 
        frameGroups.SetFrame ("Mouth", "Angry") ; 
    }
    
    if (pushing.toggledFalse && useFrameGroups) {
        frameGroups.SetFrame ("Eyes", "Open") ; 
        frameGroups.SetFrame ("Mouth", "Closed") ; 
    }
    
    // Example: run target 1 with secondaryBlend 0.4 smooths toward 0.6.
    float  run  = targetRunWeight - secondaryBlend; 
    
    currentRunWeight = Mathf.SmoothDamp (currentRunWeight, run, ref runWeightVelocity, blendTime) ; 
    animationComponent [runAnimation  .name].weight = currentRunWeight; 
    
    // Maps the current run speed onto 0..1 between minRunSpeed and targetRunSpeed, scales it by
    // runAnimationSpeedIncreaseFactor and adds it to the base speed. Example: min 2, target 6,
    // current 4 gives 0.5 * 0.3 = 0.15, so speed 1.15.
    var  runAnimationSpeedIncreaser = (currentRunTargetSpeed - sideMovementScript.minRunSpeed) / (sideMovementScript.targetRunSpeed - sideMovementScript.minRunSpeed) ; 
    runAnimationSpeedIncreaser *= runAnimationSpeedIncreaseFactor; 
    animationComponent [runAnimation  .name].speed = runAnimationSpeed + runAnimationSpeedIncreaser ; 
    
    // Push and climb copy run's normalized time so the three cycles stay in step while their
    // weights cross-fade; SetAnimationValues keeps the run state enabled while either of them has
    // weight.
    if (pushAnimation  != null) animationComponent [pushAnimation  .name].normalizedTime = animationComponent [runAnimation  .name].normalizedTime ; 
    if (climbSlopeAnimation  != null) animationComponent [climbSlopeAnimation  .name].normalizedTime = animationComponent [runAnimation  .name].normalizedTime ; 
    
    // Skid target is 1 only when absolute velocity.x exceeds skidVel, the character is grounded,
    // and it is either not running or SideMatchVelocity returns false; every other case gives 0.
    // Example: skidVel 0.2 and velocity.x of -3 while grounded and not running gives 1.
    if (Mathf.Abs (characterRigidbody.velocity.x) > skidVel) if (sideMovementScript.SideMatchVelocity () == false || isRunning.current == false) if (isGrounded) targetSkidWeight = 1; else targetSkidWeight = 0; else targetSkidWeight = 0; else targetSkidWeight = 0; 
    
    if (skidAnimation  != null) {
        currentSkidWeight = Mathf.SmoothDamp (currentSkidWeight, targetSkidWeight, ref skidWeightVelocity, blendTime) ; 
        animationComponent [skidAnimation  .name].weight = currentSkidWeight; 
    }
    
    if (pushAnimation  != null) {
        pushAnimationWeight.SmoothDamp () ; 
        animationComponent [pushAnimation  .name].weight = pushAnimationWeight.current; 
    }
    
    if (climbSlopeAnimation  != null) {
        climbSlopeAnimationWeight.SmoothDamp () ; 
        animationComponent [climbSlopeAnimation  .name].weight = climbSlopeAnimationWeight.current; 
    }
    
    // The weight is smoothed before this frame's new target is set below, so a new target takes
    // effect from the next frame.
    if (almostFallAnimation  != null) {
        almostFalling.Update () ; 
        
        almostFallAnimationWeight.SmoothDamp () ; 
        animationComponent [almostFallAnimation  .name].weight = almostFallAnimationWeight.current; 
        
        if (isGrounded) {
            // A drop on the side being faced triggers the almost-fall pose; any almostFallBounds
            // entry containing the position also forces weight 1 but leaves almostFalling
            // unchanged.
            if ((sideDetection.HasLeftDrop () && sideMovementScript.currentSide == -1) || (sideDetection.HasRightDrop () && sideMovementScript.currentSide == 1)) {
                almostFallAnimationWeight.target = 1; 
                almostFalling.current = true; 
            } else {
                almostFallAnimationWeight.target = 0; 
                almostFalling.current = false; 
            }
            
            for (var  i  = 0; i < almostFallBounds.Length; i++) {
                if (almostFallBounds [i] .Contains (this.transform.position) ) {
                    almostFallAnimationWeight.target = 1; 
                    break ;
                }
                
            }
            
            // The worried face is set only on the rising edge, and only with no stair nearby and
            // no cancel request.
            if (almostFalling.toggledTrue && !(stairsCancelAlmostFalling) && stairCloseby  == null) {
                frameGroups.SetFrame ("Eyes", "Worried") ; 
                frameGroups.SetFrame ("Mouth", "Worried") ; 
            }
            
            if (almostFalling.toggledFalse) {
                frameGroups.SetFrame ("Eyes", "Open") ; 
                frameGroups.SetFrame ("Mouth", "Closed") ; 
            }
            
        }
        
        // A nearby stair or a cancel request overrides every target above, grounded or not; the
        // cancel flag is cleared each frame, so a caller must set it on every frame it should
        // apply.
        if (stairsCancelAlmostFalling || stairCloseby  != null) almostFallAnimationWeight.target = 0; 
        stairsCancelAlmostFalling =false; 
    }
    
    if (crouch  != null) {
        if (crouch.crouching.toggledTrue && useFrameGroups) frameGroups.SetFrame ("Right Leg", "Side") ; 
        if (crouch.crouching.toggledFalse && useFrameGroups) frameGroups.SetFrame ("Right Leg", "Front") ; 
    }
    
    // Runs last, so these zeroed weights override everything set this frame; the smoothed values
    // are untouched, so run, skid, push, climb and almost-fall weights are written again from them
    // once the flag is cleared.
    if (cancelAnimations) {
        if (idleAnimation  != null) animationComponent [idleAnimation  .name].weight = 0; 
        if (runAnimation  != null) animationComponent [runAnimation  .name].weight = 0; 
        if (skidAnimation  != null) animationComponent [skidAnimation  .name].weight = 0; 
        if (pushAnimation  != null) animationComponent [pushAnimation  .name].weight = 0; 
        if (climbSlopeAnimation  != null) animationComponent [climbSlopeAnimation  .name].weight = 0; 
        if (almostFallAnimation  != null) animationComponent [almostFallAnimation  .name].weight = 0; 
    }
    
    return;
}

public virtual bool IsPushing () {
    // True only while the push weight is above 0.8 and a push clip is assigned.
    return (pushAnimationWeight.current > 0.8 && pushAnimation  != null) ? true : false; 
}

public virtual void SetSkidVel (float newSkidVel) {
    skidVel = newSkidVel; 
    return;
}

public virtual void SetAnimationValues () {
    if (animationComponent  == null) return ;
    
    // Update calls this before recomputing the weights, so enabling uses the previous frame's
    // smoothed values.
    animationComponent [runAnimation  .name].layer = layer; 
    var  runAnimationState  = animationComponent [runAnimation  .name] ; 
    runAnimationState.enabled = currentRunWeight > 0.05 || climbSlopeAnimationWeight.current > 0.05 || pushAnimationWeight.current > 0.05 ; 
    
    if (climbSlopeAnimation  != null) {
        animationComponent [climbSlopeAnimation  .name].layer = layer; 
        animationComponent [climbSlopeAnimation  .name].enabled = climbSlopeAnimationWeight.current > 0.05 ; 
    }
    
    if (pushAnimation  != null) {
        animationComponent [pushAnimation  .name].layer = layer; 
        animationComponent [pushAnimation  .name].enabled = pushAnimationWeight.current > 0.05 ; 
    }
    
    if (skidAnimation  != null) {
        // Skid sits on its own skidLayer, 5 by default, apart from the layer the other clips
        // share.
        animationComponent [skidAnimation  .name].layer = skidLayer; 
        animationComponent [skidAnimation  .name].enabled = currentSkidWeight > 0.05 ; 
    }
    
    if (almostFallAnimation  != null) {
        animationComponent [almostFallAnimation  .name].layer = layer; 
        animationComponent [almostFallAnimation  .name].enabled = almostFallAnimationWeight.current > 0.05 ; 
    }
    
    return;
}

public virtual void OnDrawGizmosSelected () {
    return;
}
}
