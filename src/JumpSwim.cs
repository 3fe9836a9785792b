/*
 * Drives a Rigidbody character's jumps, wall jumps, ledge-grab jumps, spring launches and swim
 * strokes, using helper components found under this object's parent. Update gathers per-frame
 * state: ledge-grab flags, a grounded flag held true for a grace period, side distances, spring
 * tracking and horizontal air drag. FixedUpdate charges jumpButtonTime from the jump button and
 * calls ApplyJump, which sets the target speed, stamps lastJumpTime and sets buttonLock. For a
 * short window after lastJumpTime, FixedUpdate keeps adding force that fades as upward speed nears
 * the target. buttonLock is cleared only once the button is released, so each press gives one
 * jump.
 */
using System;
using UnityEngine;

[Serializable]
public class JumpSwim : MonoBehaviour
{
    public bool autoFindComponents = true;

    /// <summary>
    /// Read here for isGrounded, mostlyGrounded, slopeAngle, floorNormal, currentGroundCollider and
    /// GetGroundDistance.
    /// </summary>
    public p isGroundedScript;
    public SideMovement sideMovementScript;
    public SideDetection sideDetection;
    public UnderWater underWaterScript;
    public StopFrictionDrag friction;
    public ControllerInput input;
    public Rigidbody characterRigidbody;
    public FeetParticle feetPart;

    [Space(30)]
    public float maxJumpForce = 100f;
    public float jumpForceTime = 0.1f;
    /// <summary>
    /// Extra window length granted by springs. Update counts it down to zero and caps it at
    /// maxJumpForceTimeAdd.
    /// </summary>
    public float jumpForceTimeAdd;
    public float maxJumpForceTimeAdd = 0.4f;
    public float maxJumpSpeed = 10f;
    /// <summary>
    /// Set by ApplyJump. The pushing force reaches zero once upward velocity reaches this speed.
    /// </summary>
    private float currentJumpTargetSpeed;

    [Space(30)]
    public bool isGrounded;
    /// <summary>
    /// Grows while isGrounded and is reset to 0 in the air. A ground jump needs it above
    /// requiredGroundTime.
    /// </summary>
    public float groundedTime;
    public float lastTouchGroundTime;
    /// <summary>
    /// Grace period: isGrounded stays true for this long after the last contact with a walkable
    /// slope.
    /// </summary>
    public float extendGroundedTime = 0.15f;

    public float lastJumpTime;
    /// <summary>
    /// Seconds of charge from holding the button. Passing maxJumpTime fires the jump, so the charge
    /// rarely goes much past it.
    /// </summary>
    public float jumpButtonTime = 0;
    public float maxJumpTime = 0.2f;
    public float longJumpMultiplier = 2f;
    public float floorNormalBias = 0.1f;
    public float requiredGroundTime = 0.5f;

    [Space(30)]
    public float maxSlopeAngle = 60f;
    [Space(30)]
    public int side;

    [Space(30)]
    public float airDrag = 0.2f;
    [Space(30)]
    public Squash squashScript;
    public float compressMultiplier = 1f;

    [Space(30)]
    public float slopeAngle;
    public float groundDistance;
    public float leftDistance;
    public float rightDistance;
    public Vector3 floorNormal;

    [Space(30)]
    public bool enableWallJump = true;
    public bool wallJump;
    public float wallJumpMultiplier = 3f;
    public PlayStillAnimation wallJumpAnim;

    [Space(30)]
    public bool firstJump;
    public bool buttonLock = false;
    public bool jumpedThisFrame;

    [Space(30)]
    public bool isUnderwater;
    public float swimTime = 0.3f;
    public float swimMultiplier = 0.4f;
    public float waterSurfaceDeepness = 0.5f;
    public float waterJumpOutMultiplier = 1.5f;

    //audio
    [Space(30)]
    public AudioSource jumpSound;
    public Vector2 jumpSoundPitchRange = new Vector2(0.6f, 1f);
    public AudioSource swimSound;

    [Space(30)]
    public float disableJumpUntil;
    public bool disable;

    [Space(30)]
    public bool enableGrabLedge = true;
    public ToggleBoolean grabbingLedgeLeft;
    public ToggleBoolean grabbingLedgeRight;
    public Transform smokeHand;
    public Timer smokeHandTimer;
    public float ledgeGrabFriction = 2;
    public float ledgeGrab_VelocityReduce = 0.5f;

    [Space(30)]
    public PlayStillAnimation edgeJumpAnim;
    public float edgeJump_GroundHeight = 1f;

    [Space(30)]
    public float springMul = 2f;
    /// <summary>
    /// When set, jump force follows springVector instead of the floor direction. springAir becomes
    /// true once the character is airborne with it set, so landing clears both. useSpringVector
    /// therefore survives the grace frames that are still counted as grounded right after launch.
    /// </summary>
    public bool useSpringVector;
    public Vector3 springVector;
    public bool springAir;
    //vertical
    public float verticalUntil;//force jump to be vertical until

    /// <summary>
    /// Side values, matching sideMovementScript.currentSide.
    /// </summary>
    public static int left = -1;
    public static int right = 1;

    public virtual void Start()
    {
        // Gives the hand-smoke timer a default interval when the inspector leaves it at zero.
        if (smokeHandTimer.every == 0)
            smokeHandTimer.every = 0.2f;

        // friction is always re-fetched, unlike the fields below, which are fetched only when
        // null. Every search runs over the parent's children, so this object needs a parent.
        friction = (StopFrictionDrag)transform.parent.gameObject.GetComponentInChildren(typeof(StopFrictionDrag));
        if (isGroundedScript == null)
            isGroundedScript = (p)transform.parent.gameObject.GetComponentInChildren(typeof(p));
        if (sideMovementScript == null)
            sideMovementScript = (SideMovement)transform.parent.gameObject.GetComponentInChildren(typeof(SideMovement));
        if (squashScript == null)
            squashScript = (Squash)transform.parent.gameObject.GetComponentInChildren(typeof(Squash));
        if (sideDetection == null)
            sideDetection = (SideDetection)transform.parent.gameObject.GetComponentInChildren(typeof(SideDetection));
        if (underWaterScript == null)
            underWaterScript = (UnderWater)transform.parent.gameObject.GetComponentInChildren(typeof(UnderWater));
        if (input == null)
            input = (ControllerInput)transform.parent.gameObject.GetComponentInChildren(typeof(ControllerInput));
        if (characterRigidbody == null)
            characterRigidbody = (Rigidbody)transform.parent.gameObject.GetComponentInChildren(typeof(Rigidbody));

        // Always re-fetched. The ledge-grab branch in Update uses it without a null check.
        feetPart = transform.parent.GetComponentInChildren<FeetParticle>();
    }

    public virtual void Update()
    {
        //jumpforcetimeadd
        if (jumpForceTimeAdd > 0)
            jumpForceTimeAdd -= Time.deltaTime;
        else
            jumpForceTimeAdd = 0;

        if (jumpForceTimeAdd > maxJumpForceTimeAdd)
            jumpForceTimeAdd = maxJumpForceTimeAdd;

        // Ledge-grab flags are rebuilt every frame. Each needs the character to be off the ground,
        // not rising at 1 or faster, and pushing the stick past 0.5 toward a blocked side.
        grabbingLedgeLeft.current = false;
        grabbingLedgeRight.current = false;
        if (enableGrabLedge)
            if (!isGroundedScript.mostlyGrounded)
                if (characterRigidbody.velocity.y < 1f)
                {
                    if (sideDetection.IsLeftSideBlocked())
                        if (input.inputAxis.current.x < -0.5f)
                            grabbingLedgeLeft.current = true;

                    if (sideDetection.IsRightSideBlocked())
                        if (input.inputAxis.current.x > 0.5f)
                            grabbingLedgeRight.current = true;
                }

        // Pressing jump lets go of the ledge and restores the default drag.
        if (input.inputButtonB.pressed)
        {
            grabbingLedgeLeft.current = false;
            grabbingLedgeRight.current = false;
            characterRigidbody.drag = friction.defaultDrag;
        }

        // Runs after current is final for this frame; toggledTrue is read below.
        grabbingLedgeLeft.Update();
        grabbingLedgeRight.Update();

        if (grabbingLedgeLeft.current || grabbingLedgeRight.current)
        {
            // Keeps feet sounds muted while hanging, renewed every frame.
            feetPart.disableSoundUntil = Time.time + 0.1f;

            if (smokeHand != null)
            {
                smokeHandTimer.Update();
                if (smokeHandTimer.current)
                    feetPart.SmokePos(smokeHand.position);
            }

            // Bleeds velocity while hanging. With ledgeGrabFriction 2 at 60 fps, each frame keeps
            // about 1 - 2/60 ≈ 96.7% of the speed.
            characterRigidbody.velocity = Vector3.Lerp(characterRigidbody.velocity, Vector3.zero, ledgeGrabFriction * Time.deltaTime);
        }
        // On the frame a grab begins, velocity is cut once, halved at the default 0.5.
        if (grabbingLedgeLeft.toggledTrue || grabbingLedgeRight.toggledTrue)
            characterRigidbody.velocity = characterRigidbody.velocity * ledgeGrab_VelocityReduce;

        // While disable is set, the block is renewed each frame, so jumps come back 0.5s after it
        // clears.
        if (disable)
            disableJumpUntil = Time.time + 0.5f;

        // Only slopes under maxSlopeAngle count as ground. For example, leaving the ground at
        // t=2.0 with extendGroundedTime 0.15 keeps isGrounded true through t=2.15.
        if (isGroundedScript.isGrounded)
            if (!(Mathf.Abs(isGroundedScript.slopeAngle) >= maxSlopeAngle))
                lastTouchGroundTime = Time.time;

        if (Time.time > (lastTouchGroundTime + extendGroundedTime))
            isGrounded = false;
        else
            isGrounded = true;

        side = sideMovementScript.currentSide;

        slopeAngle = isGroundedScript.slopeAngle;
        floorNormal = isGroundedScript.floorNormal;

        if (underWaterScript != null)
            isUnderwater = underWaterScript.isUnderwater.current;

        // Cleared each Update. ApplyJump sets it again.
        jumpedThisFrame = false;

        leftDistance = sideDetection.GetLeftDistance();
        rightDistance = sideDetection.GetRightDistance();

        if (isGrounded)
        {
            groundedTime += Time.deltaTime;

            // Landing after a spring flight ends the spring direction.
            if (springAir)
            {
                useSpringVector = false;
                springAir = false;
            }
        }
        else
        {
            groundedTime = 0;

            if (useSpringVector)
                springAir = true;
       }

        if (!isGrounded) {
            // Air drag eases horizontal speed toward zero. With airDrag 0.2 at 60 fps, x loses
            // about 0.33% per frame.
            var velocityX = Mathf.Lerp(characterRigidbody.velocity.x, 0, Time.deltaTime * airDrag);
            var vel = characterRigidbody.velocity;
            vel.x = velocityX;
            characterRigidbody.velocity = vel;
        }

        // Squash grows with the held charge each frame.
        squashScript.squashAmount = squashScript.squashAmount + jumpButtonTime * compressMultiplier;
    }

    public virtual void FixedUpdate()
    {
        // Float copies so Mathf.Sign can be applied to the side values below.
        float rightSide = right;
        float leftSide = left;

        // Input-driven jumps wait for disableJumpUntil. ApplyJump pushes it 0.1s ahead, which
        // stops back-to-back triggers.
        if (Time.time > disableJumpUntil)
        {
            if (!buttonLock)
            {
                // Marks a ledge jump so the wall-jump check below is skipped.
                var ledgeGrabWallJump = false;
                //ledge grab jump
                if (grabbingLedgeLeft.current)
                    if (sideDetection.leftGroundHeight < edgeJump_GroundHeight)
                    {
                        // A left ledge jump needs the ledge below edgeJump_GroundHeight. It
                        // charges only while the stick is still held left of -0.5.
                        if (input.inputButtonB.pressed)
                            if (!(input.inputAxis.current.x >= -0.5f))
                                jumpButtonTime += Time.deltaTime;
                        
                        // Releasing the button or passing full charge fires the jump. A quick
                        // release has no charge, so it gets chargeMultiplier 1.
                        if (input.inputButtonB.up || jumpButtonTime > maxJumpTime)
                        {
                            ApplyJump();
                            if (edgeJumpAnim != null)
                                edgeJumpAnim.animationPlay.current = true;
                        }
                        
                        ledgeGrabWallJump = true;
                        useSpringVector = false;
                    }

                if (grabbingLedgeRight.current)
                    if (sideDetection.rightGroundHeight < edgeJump_GroundHeight)
                    {
                        // Mirror of the left case: the stick must stay right of 0.5.
                        if (input.inputButtonB.pressed)
                            if (!(input.inputAxis.current.x <= 0.5f))
                                jumpButtonTime += Time.deltaTime;
                        
                        if (input.inputButtonB.up || jumpButtonTime > maxJumpTime)
                        {
                            ApplyJump();
                            if (edgeJumpAnim != null)
                                edgeJumpAnim.animationPlay.current = true;
                        }
                        
                        ledgeGrabWallJump = true;
                        useSpringVector = false;
                    }

                // A wall jump needs the character airborne, out of water, not ledge jumping,
                // touching either wall, and the button pressed this frame.
                if (enableWallJump)
                    if (!isUnderwater)
                        if (!isGrounded)
                            if (!ledgeGrabWallJump)
                                if (sideDetection.IsLeftSideBlocked() || sideDetection.IsRightSideBlocked())
                                    if (input.inputButtonB.down)
                                    {	
                                        // Forces full charge. Side movement is locked for 0.4s so
                                        // steering cannot cancel the push off the wall.
                                        jumpButtonTime = maxJumpTime;
                                        sideMovementScript.disableMovementUntil = Time.time + 0.4f;

                                        if (wallJumpAnim != null)
                                            wallJumpAnim.animationPlay.current = true;

                                        wallJump = true;
                                        useSpringVector = false;
                                        ApplyJump();
                                    }

                // With requiredGroundTime 0.5, the character must stand for half a second after
                // landing before it can ground jump. Underwater this wait is skipped.
                if (groundedTime > requiredGroundTime || isUnderwater)
                {		
                    if (input.inputButtonB.pressed)
                        if (!isUnderwater || !(Time.time <= (lastJumpTime + swimTime)))
                            jumpButtonTime += Time.deltaTime;

                    if (input.inputButtonB.up || jumpButtonTime > maxJumpTime)
                        ApplyJump();
                }
            }

            // A charge still held when isGrounded turns false fires at once. ApplyJump zeroes
            // jumpButtonTime, so it fires only once.
            if (!isUnderwater)
                if (jumpButtonTime > 0)
                    if (!isGrounded)
                        ApplyJump();
        }

        // Releasing the button clears the charge and the lock. Underwater, the reset waits until
        // swimTime has passed since the last stroke.
        if (!input.inputButtonB.pressed)
            if (!isUnderwater || !(Time.time <= (lastJumpTime + swimTime)))
            {
                jumpButtonTime = 0;
                buttonLock = false;
            }

        groundDistance = isGroundedScript.GetGroundDistance();

        // With jumpForceTime 0.1 and no spring time added, force is pushed during FixedUpdates
        // within 0.1s of lastJumpTime.
        if (Time.time < lastJumpTime + jumpForceTime + jumpForceTimeAdd)
            if (firstJump)
            {
                // Jump force fades linearly as upward speed nears currentJumpTargetSpeed. With a
                // target of 10 and vy = 4, forceFraction = 0.6, so the push is 60% of maxJumpForce. Falling
                // speed counts as zero, so a full push is applied while descending.
                var forceFraction = 1 - (Mathf.Max(0, characterRigidbody.velocity.y) / currentJumpTargetSpeed);
                forceFraction = Mathf.Clamp01(forceFraction);
                var jumpForce = maxJumpForce * forceFraction;

                Vector3 jump = new Vector3();

                if (!wallJump)
                {
                    // Direction is mostly up, tilted toward the floor normal by floorNormalBias
                    // (10% at 0.1).
                    jump = Vector3.Lerp(Vector3.up, floorNormal, floorNormalBias) * jumpForce;		

                    if (useSpringVector)
                        jump = springVector * jumpForce;
                }
                else
                {
                    // wallJump is used up on the first force step, so later steps in the window
                    // use the ground direction.
                    wallJump = false;
                    if (sideDetection.IsRightSideBlocked())
                    {
                        jump = Vector3.right * jumpForce * wallJumpMultiplier;

                        // Facing is set to the side opposite the blocked wall. A smoke puff is
                        // spawned when the wall is within 3 units.
                        sideMovementScript.currentSide = (int)leftSide;

                        sideMovementScript.currentHorizontalScale = Mathf.Sign(leftSide);

                        if (feetPart != null)
                            if (sideDetection.rightDistance < 3f)
                                feetPart.SmokePos(transform.position + Vector3.left * sideDetection.rightDistance);
                    }
                    else
                    {
                        jump = Vector3.left * jumpForce * wallJumpMultiplier;

                        sideMovementScript.currentSide = (int)rightSide;
                        sideMovementScript.currentHorizontalScale = Mathf.Sign(rightSide);

                        if (feetPart != null)
                            if (sideDetection.leftDistance < 3f)
                                feetPart.SmokePos(transform.position + Vector3.right * sideDetection.leftDistance);
                    }
                }

                if (isUnderwater)
                {
                    // A swim stroke scales the magnitude by swimMultiplier and tilts the direction
                    // against the stick. An upward jump of 100 with stick x 1 gives (-100,100)
                    // normalized × 40 ≈ (-28.3, 28.3).
                    var mag = jump.magnitude * swimMultiplier;

                    jump = (jump - (Vector3.right * input.inputAxis.current.x * jumpForce)).normalized * mag;

                    // Near the surface the stroke is boosted so the character can jump out of the
                    // water.
                    if (underWaterScript.deepness < waterSurfaceDeepness)
                        jump *= waterJumpOutMultiplier;
                }

                // Right after a spring launch, the force points straight up and keeps its
                // magnitude.
                if (Time.time < verticalUntil)
                    jump = Vector3.up * jump.magnitude;

                characterRigidbody.AddForce(jump);
                // Debug arrows showing the full force and a 1% scaled copy.
                DebugUtility.DrawArrow(transform.position, jump);
                DebugUtility.DrawArrow(transform.position, jump * 0.01f, Color.magenta);
            }
    }

    public virtual void ApplyJump()
    {
       // Blocks further input-driven jumps for 0.1s.
       disableJumpUntil = Time.time + 0.1f;

        // Charge scales the target speed from 1x to longJumpMultiplier. With multiplier 2,
        // maxJumpTime 0.2 and 0.1s held, chargeMultiplier = 1.5, so the target is 15 when maxJumpSpeed is 10. A
        // wall jump sets jumpButtonTime to maxJumpTime first, so it always gets the full
        // multiplier.
        var chargeMultiplier = 1 + ((longJumpMultiplier - 1) * (jumpButtonTime / maxJumpTime));
        currentJumpTargetSpeed = maxJumpSpeed * chargeMultiplier;

        // The stamp opens the force window. firstJump enables the force, and buttonLock holds
        // until the button is released.
        lastJumpTime = Time.time;
        jumpButtonTime = 0;
        firstJump = true;
        jumpedThisFrame = true;
        buttonLock = true;

		if (!isUnderwater)
        {
			if (jumpSound != null) 
            {
                var sourceToPlay = jumpSound;

                // Checks the first two ground colliders in order. The first one with a Spring
                // replaces the sound and changes the jump.
                for (int i = 0; i < 2; i++)
                    if (isGroundedScript.currentGroundCollider[i] != null)
                    {
                        var spring = isGroundedScript.currentGroundCollider[i].GetComponentInChildren<Spring>();

                        if (spring != null)
                        {
                            sourceToPlay = spring.jumpSound;

                            var newSpringVal = spring.GetSpringVal(this);

                            // A spring value of 1.2 multiplies the target speed by 6. The extra
                            // window becomes (1.2-1)*2 = 0.4 with springMul 2, clamped to 0
                            // through maxJumpForceTimeAdd.
                            currentJumpTargetSpeed *= newSpringVal * 5;

                            jumpForceTimeAdd = (newSpringVal - 1) * springMul;
                            jumpForceTimeAdd = Mathf.Clamp(jumpForceTimeAdd, 0, maxJumpForceTimeAdd);

                            useSpringVector = true;
                            // The spring's up axis gives the launch direction while
                            // useSpringVector is set.
                            springVector = spring.transform.up;
                            verticalUntil = Time.time + spring.verticalDuration;

                            break;
                        }
                    }

                // A random pitch inside jumpSoundPitchRange varies repeated jumps.
                sourceToPlay.pitch = UnityEngine.Random.Range (jumpSoundPitchRange.x, jumpSoundPitchRange.y);
				sourceToPlay.Play ();
			}
		}
        else
			if(swimSound != null)
            {
				// Underwater strokes play the swim sound instead, and no spring is checked.
				swimSound.pitch = UnityEngine.Random.Range (jumpSoundPitchRange.x, jumpSoundPitchRange.y);
				swimSound.Play ();
			}
    }

    public virtual float GetLastJumpTime ()
    {
		return lastJumpTime;
	}

	public virtual float GetJumpButtonTime ()
    {
		return jumpButtonTime;
	}

	/// <summary>
	/// True from ApplyJump until the next Update clears it.
	/// </summary>
	public virtual bool JumpedThisFrame ()
    {
		return jumpedThisFrame;
	}

	public virtual void Main (){}
}
