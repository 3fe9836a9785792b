/*
 * Spawns smoke particles and plays step or skid sounds for a character. Start finds the movement,
 * ground, jump, underwater, rigidbody and Animation components, first under this object and then
 * under its parent. Each Update reads their state and emits smoke at foot-strike points of the run
 * animation, on jumps and landings, while skidding, and while sliding without running. The
 * emitters share the disableUntil gate and the nextSmokeTime rate limit. Smoke, Smoke(Vector2) and
 * SmokePos each end in PlayStepSound, which cycles through the sound arrays.
 */
using System;
using UnityEngine;
using Rand=UnityEngine.Random;

[Serializable]
public class FeetParticle : MonoBehaviour {
    public bool autoFindComponents = true;

    public p isGroundedScript;
    public SideMovement sideMovementScript;

    public JumpSwim jumpScript;

    public UnderWater underWaterScript;

    public Rigidbody characterRigidbody;
    public GameObject smokePrefab;
    public Animation animationComponent;
    public AnimationClip runAnimation;

    /// <summary>
    /// Phases within one run cycle (the 0–1 range of normalizedTime). A foot puffs when the phase
    /// lies strictly between its time and time plus feetSmokeTimeout.
    /// </summary>
    public float leftFootSmokeTime;
    public float rightFootSmokeTime;
    public float feetSmokeTimeout;

    /// <summary>
    /// These locks allow one puff per foot each time the phase enters its window. They clear once
    /// the phase leaves it.
    /// </summary>
    bool leftFootSmokeLock;
    bool rightFootSmokeLock;

    [NonSerialized]
    static public int left=-1;
    [NonSerialized]
    static public int right=-1;

    int currentSmokeFeet=left;

    public Vector3 feetParticlePosition;
    public float randomizeX=0.1f;

    public float minSpeedForSpeedSmoke=2;
    public float minFallSpeedForLandingSmoke=2;

    bool wasGrounded;

    /// <summary>
    /// Copied from sideMovementScript.currentSide. It multiplies both the foot X offset and the
    /// push speed, so its sign mirrors both.
    /// </summary>
    int side;
    bool isGrounded;
    float groundDistance;
    float slopeAngle;
    bool jumpedThisFrame;
    public bool skidThisFrame;

    public float minSkidSpeedForSpeedSmoke=1.0F;
    public float skidParticleSpeed=5.0F;

    public float maxSmokeRate=10.0F;
    /// <summary>
    /// Earliest time the rate-limited Smoke methods may spawn again, set 1/maxSmokeRate ahead. For
    /// example, a rate of 10 gives 0.1 s.
    /// </summary>
    float nextSmokeTime;

    public float maxParticleDistance=0.3f;
    public float maxGroundDistance=0.2f;
    public float pushParticleSpeed=1.0f;

    public bool isUnderwater;

    public AudioSource[] stepSound;
    public AudioSource[] skidSound;

    public int soundID;
    public int skidSoundID;

    public float disableSoundUntil;
    public float soundWaitDuration=0.2f;

    public float disableSkidSoundUntil;
    public float skidSoundWaitDuration=0.2f;

    public float disableUntil;

    public FPS fps;

    /// <summary>
    /// Replaces the Animation whose run clip is sampled for foot timing.
    /// </summary>
    public virtual void SetAnimComp(Animation newAnimComp){
        animationComponent=newAnimComp;
    }

    public virtual void Start () {
        // The parent search fills only the references the search under this object left null.
        if(autoFindComponents){
            animationComponent=(Animation)GetComponentInChildren(typeof(Animation));
            sideMovementScript=(SideMovement)GetComponentInChildren(typeof(SideMovement));
            isGroundedScript=(p)GetComponentInChildren(typeof(p));
            jumpScript=(JumpSwim)GetComponentInChildren(typeof(JumpSwim));
            underWaterScript=(UnderWater)GetComponentInChildren(typeof(UnderWater));
            characterRigidbody=(Rigidbody)GetComponentInChildren(typeof(Rigidbody));

            if(transform.parent!=null){
                if(animationComponent==null)animationComponent=(Animation)transform.parent.gameObject.GetComponentInChildren(typeof(Animation));
                if(sideMovementScript==null)sideMovementScript=(SideMovement)transform.parent.gameObject.GetComponentInChildren(typeof(SideMovement));
                if(isGroundedScript==null)isGroundedScript=(p)transform.parent.gameObject.GetComponentInChildren(typeof(p));
                if(jumpScript==null)jumpScript=(JumpSwim)transform.parent.gameObject.GetComponentInChildren(typeof(JumpSwim));
                if(underWaterScript==null)underWaterScript=(UnderWater)transform.parent.gameObject.GetComponentInChildren(typeof(UnderWater));
                if(characterRigidbody==null)characterRigidbody=(Rigidbody)transform.parent.gameObject.GetComponentInChildren(typeof(Rigidbody));
            }
        }

        fps=FindObjectOfType(typeof(FPS)) as FPS;
    }

	public virtual void Update () {
        // sideMovementScript, isGroundedScript, jumpScript and characterRigidbody are used without
        // null checks, so they must be found or assigned. Only underWaterScript and
        // animationComponent may be missing.
        side=sideMovementScript.currentSide;
        isGrounded=isGroundedScript.isGrounded;
        groundDistance=isGroundedScript.avgGroundDistance;
        slopeAngle=isGroundedScript.slopeAngle;

        jumpedThisFrame=jumpScript.JumpedThisFrame();
        skidThisFrame=sideMovementScript.SkidThisFrame();

        bool pushing=sideMovementScript.IsPushing();
        bool hasInput=sideMovementScript.HasInput();

        if(underWaterScript!=null)isUnderwater=underWaterScript.isUnderwater.current;
        else isUnderwater=false;

        if(animationComponent!=null){
            // Footstep smoke runs when the character is grounded and faster than
            // minSpeedForSpeedSmoke, or pushing, or grounded with input after
            // sideMovementScript.disableMovementUntil.
            if((isGrounded && characterRigidbody.velocity.magnitude>minSpeedForSpeedSmoke) ||
                (pushing || (hasInput  && isGrounded && Time.time > sideMovementScript.disableMovementUntil) )){

                // The %1 folds a looping normalizedTime into the current cycle. For example, 2.35
                // becomes 0.35, which lies inside the window (0.3, 0.4) when leftFootSmokeTime is
                // 0.3 and feetSmokeTimeout is 0.1.
                if(animationComponent[runAnimation.name].normalizedTime%1.0f > leftFootSmokeTime  && animationComponent[runAnimation.name].normalizedTime%1.0f < leftFootSmokeTime+feetSmokeTimeout){
                    if(!leftFootSmokeLock){
                        leftFootSmokeLock=true;
                        // The push speed is the X and Y of transform.right times
                        // pushParticleSpeed, flipped by side.
                        Smoke(new Vector2(pushParticleSpeed*transform.right.x, pushParticleSpeed*transform.right.y) * side);
                    }
                }else{
                    leftFootSmokeLock=false;
                }

                if(animationComponent[runAnimation.name].normalizedTime%1.0f > rightFootSmokeTime && animationComponent[runAnimation.name].normalizedTime%1.0f < rightFootSmokeTime+feetSmokeTimeout){
                    if(!rightFootSmokeLock){
                        rightFootSmokeLock=true;
                        Smoke(new Vector2(pushParticleSpeed*transform.right.x, pushParticleSpeed*transform.right.y) * side);
                    }
                }else{
                    rightFootSmokeLock=false;
                }
            }
        }

        //jump
        if(isGrounded && jumpedThisFrame)DoubleSmoke();

        // Landing is the frame where isGrounded turns true after being false.
        if(isGrounded && !wasGrounded){
            // The test passes for any downward speed. With minFallSpeedForLandingSmoke at 2, a
            // landing at y = -5 gives -5 < 2, which is true.
            if(characterRigidbody.velocity.y < Mathf.Abs(minFallSpeedForLandingSmoke) )DoubleSmoke();
        }

        // This must follow the landing check. Updating it earlier would make isGrounded and
        // wasGrounded always equal there.
        wasGrounded=isGrounded;

        Vector2 particleSpeed=new Vector2(characterRigidbody.velocity.x, characterRigidbody.velocity.y);

        // The skid smoke inherits the character's planar velocity, scaled. For example, (3, 0)
        // times 5 gives a start speed of (15, 0).
        if(isGrounded && skidThisFrame && characterRigidbody.velocity.magnitude>minSkidSpeedForSpeedSmoke )Smoke(particleSpeed*skidParticleSpeed);

        if(isGrounded && !sideMovementScript.isRunning && (characterRigidbody.velocity.magnitude>minSkidSpeedForSpeedSmoke))SmokeInvertedSide(particleSpeed*skidParticleSpeed);
    }

    public virtual void Smoke(){
        if(Time.time < disableUntil)return;

        // Spawning needs the character out of water, close to the ground and past the rate limit.
        // The step sound below still plays when spawning is skipped.
        if(!isUnderwater && (isGroundedScript.GetGroundDistance()<maxGroundDistance) && (Time.time >= nextSmokeTime)){
            Vector3 particlePos=new Vector3();
            GameObject newParticle=null;

            // The offset is uniform in ±randomizeX/2. The default 0.1 gives ±0.05.
            float rand=Rand.value*randomizeX-randomizeX*0.5f;

            // The local X offset is mirrored by side before the point is converted to world space.
            particlePos=transform.TransformPoint(new Vector3((feetParticlePosition.x + rand)*side, feetParticlePosition.y, feetParticlePosition.z));
            // The puff drops toward the ground by groundDistance, at most maxParticleDistance. A
            // distance of 0.5 with a cap of 0.3 lowers it by 0.3.
            particlePos.y=particlePos.y-Mathf.Min(maxParticleDistance, groundDistance);

            newParticle=(GameObject)Instantiate(smokePrefab, particlePos, Quaternion.identity);

            if(newParticle!=null){
                // Rotating about the character's position on Z by -slopeAngle lines the puff up
                // with the slope.
                newParticle.transform.RotateAround(transform.position, Vector3.forward, -slopeAngle);
                ((RandomStartSize)newParticle.GetComponent(typeof(RandomStartSize))).side=side;
            }

            nextSmokeTime=Time.time+(1.0f/maxSmokeRate);
        }

        PlayStepSound();
    }

    /// <summary>
    /// Spawns at a given world position. It skips the underwater, ground-distance and rate checks
    /// but still resets the rate limit.
    /// </summary>
    public virtual void SmokePos(Vector3 pos){
        if(Time.time < disableUntil)return;

        GameObject newParticle=(GameObject)Instantiate(smokePrefab, pos, Quaternion.identity);
        newParticle.GetComponent<RandomStartSize>().side=side;

        nextSmokeTime=Time.time+(1.0f/maxSmokeRate);

        PlayStepSound();
    }

    public virtual void PlayStepSound(){
        // A step sound plays once its cooldown has passed. During the step cooldown, a skid sound
        // plays instead if its own cooldown has passed, so rapid calls alternate between the two
        // sets.
        if(Time.time > disableSoundUntil && stepSound!=null && stepSound.Length>0){
            stepSound[soundID].Play();
            // The pre-increment and modulo wrap the index. With 3 sounds, index 2 goes back to 0.
            soundID=++soundID%stepSound.Length;
            disableSoundUntil=Time.time+soundWaitDuration;
        }
        else if(Time.time < disableSoundUntil && skidSound!=null && skidSound.Length>0 && Time.time > disableSkidSoundUntil){
            skidSound[skidSoundID].Play();
            skidSoundID=++skidSoundID%skidSound.Length;
            disableSkidSoundUntil=Time.time+skidSoundWaitDuration;
        }
    }

    /// <summary>
    /// Works like Smoke() but also passes startSpeed to the particle's ParticleSpeed. The prefab
    /// therefore needs both RandomStartSize and ParticleSpeed.
    /// </summary>
    public virtual void Smoke(Vector2 startSpeed){
        if(Time.time < disableUntil)return;

        if(!isUnderwater && (isGroundedScript.GetGroundDistance()<maxGroundDistance) && (Time.time >= nextSmokeTime)){
            Vector3 particlePos=new Vector3();
            GameObject newParticle=null;

            float rand=Rand.value*randomizeX-randomizeX*0.5f;

            particlePos=transform.TransformPoint(new Vector3((feetParticlePosition.x + rand)*side, feetParticlePosition.y, feetParticlePosition.z));
            particlePos.y=particlePos.y-Mathf.Min(maxParticleDistance, groundDistance);

            newParticle=(GameObject)Instantiate(smokePrefab, particlePos, Quaternion.identity);
            newParticle.transform.RotateAround(transform.position, Vector3.forward, -slopeAngle);
            ((RandomStartSize)newParticle.GetComponent(typeof(RandomStartSize))).side=side;

            ((ParticleSpeed)newParticle.GetComponent(typeof(ParticleSpeed))).startSpeed=startSpeed;

            nextSmokeTime=Time.time+(1.0f/maxSmokeRate);
        }

        PlayStepSound();
    }

    /// <summary>
    /// Flips side for one call so the puff appears at the mirrored foot offset, then restores it.
    /// </summary>
    public virtual void SmokeInvertedSide(){
        side*=-1;
        Smoke();
        side*=-1;
    }

    public virtual void SmokeInvertedSide(Vector2 startSpeed){
        side*=-1;
        Smoke(startSpeed);
        side*=-1;
    }

    public virtual void DoubleSmoke(){
        Smoke();
        // Clearing the rate limit lets the second puff spawn in the same frame as the first.
        nextSmokeTime=Time.time;
        SmokeInvertedSide();
    }
}
