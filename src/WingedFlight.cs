/*
 * Flies a character by flapping two wings. Flap requests start additive wing animations once that
 * wing's clip has finished, and after wingApplyForceTime the matching push follows, either at once
 * or as a timed forceCurve entry that FixedUpdate sums. Each push lifts the rigidbody, pushes it
 * sideways against the body angle and spins the angle spring; LateUpdate damps and clamps that
 * angle and turns rootRotation, or FixedUpdate torques the rigidbody toward it. side mirrors the
 * parent's x scale, swaps the buttons and flips rotation signs. Lift is cut in the lose-strength
 * area, out of water for fish, and by a ground-height curve.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class WingedFlight : MonoBehaviour
{
    public Animation animationComponent;
    public Rigidbody characterRigidbody;
    public AnimationClip leftWingAnimation;
    public FloatLerp leftWingWeight;
    public float leftWingSpeed = 1f;
    public AnimationClip rightWingAnimation;
    public FloatLerp rightWingWeight;
    public float rightWingSpeed = 1f;
    public int layer;
    [Space(30)]
    public int side;

    public bool changeSide;

    public int setNewSide;

    [Space(30)]
    public bool useForceCurve;
    public AnimationCurve forceCurve;

    /// <summary>
    /// Duration of forceCurve, read once in Start; curve entries older than this are dropped.
    /// </summary>
    public float curveWingLength;

    /// <summary>
    /// Pending WingedFlightCurve entries, one per push made while useForceCurve is on; FixedUpdate
    /// sums and expires them.
    /// </summary>
    public UnityScript.Lang.Array fCurveArray;
    public float maxForceAdd = 1.5f;

    [Space(30)]
    public float wingForce;

    public float defaultWingForce;

    public float horizontalForce;
    public bool applyLeftForce;
    public bool applyRightForce;
    public float wingRotationTorque;


    /// <summary>
    /// Delay between a flap's start and its push, divided by the wing's speed; e.g. 0.2 with speed
    /// 2 waits 0.1 s.
    /// </summary>
    public float wingApplyForceTime;

    [Space(30)]
    public bool fish;

    public UnderWater underwater;

    [Space(30)]
    public bool faceFlyDirection;

    public float faceFlyDirDeadZone = 1f;

    [Space(30)]
    public bool flapLeft;
    public bool flapRight;

    public float lastFlapLeftTime;

    public float lastFlapRightTime;

    public Transform leftWingBone;

    public Transform rightWingBone;

    [Space(30)]
    public Transform rootRotation;

    public bool rootRotationUseAnim;

    public Quaternion rootRotationDefaultRotation;

    public FloatPhysics angle;
    public float angleMax = 40;
    public float angleMin = -40;
    public float doubleWing_Max = 10f;
    public float maintainVerticalAngle = 0.1f;
    public float maintainVerticalAngleGround = 0.5f;
    [Space(10)]
    public bool useRBAngle;
    public Vector3 angleHandlePos = new Vector3(1f,0f,0f);
    public float currentAngle;
    public float deltaAngle;
    public float torqueMultiplier = 1f;

    [Space(30)]
    public p isGrounded;
    public WingedFlightSecondaryAnimationObject[] secondaryAnimationObjects;

    [Space(30)]
    public float fastWingSpeed = 1.1f;
    public float normalWingSpeed = 0.9f;
    public float maxUnsyncTime = 0.1f;

    [Space(30)]
    public AudioSource[] flapSounds;
    public Vector2 flapPitchRange = new Vector2(0.9f,1.2f);

    [Space(30)]
    public bool useHeightCurve;
    public AnimationCurve heightCurve;
    public float heightCurveVal;
    public float heightCurveVal_Multiplier = 1f;

    [Space(30)]
    public bool useStrArea;
    public AreaMesh loseStrengthArea;
    public int loseStrArea_SkipFrame = 10;
    public ToggleBoolean charInLoseStrArea;
    public string loseStrArea_SearchString = "No Fly Area";
    [Space(15)]
    public GameObject sweatDropBaloonPrefab;
    public Vector3 localPos = new Vector3(-0.5f,5f,1f);
    public float disableBaloonDuration = 1.5f;
    public float disableBaloonUntil;

    [Space(30)]
    public bool allowInput;

    public ControllerInput input;

    [Space(30)]
    public float disableUntil;

    public virtual void Start()
    {
        // The inspector value is kept as the base so the fish rule can zero wingForce and later
        // restore it.
        defaultWingForce = wingForce;
        underwater = (UnderWater)transform.parent.GetComponentInChildren(typeof(UnderWater));

        //find losestrengtharea component
        if (useStrArea)
        {
            // Takes the first AreaMesh whose object name contains the search string; if none
            // matches, loseStrengthArea stays null and LateUpdate treats the character as never
            // inside.
            AreaMesh[] areas = (AreaMesh[])UnityEngine.Object.FindObjectsOfType(typeof(AreaMesh));
            for (int i = 0; i < areas.Length; i++)
            {
                if (areas[i].gameObject.name.Contains(loseStrArea_SearchString))
                {
                    loseStrengthArea = areas[i];
                    break;
                }
            }
        }

        input = (ControllerInput)transform.parent.GetComponentInChildren(typeof(ControllerInput));

        //setup some stuff by checking for other components
        if (forceCurve != null && forceCurve.keys != null && forceCurve.keys.Length > 0) curveWingLength = AnimationCurveUtility.GetLength(forceCurve);
        fCurveArray = new UnityScript.Lang.Array();
        if (animationComponent == null && transform.parent != null) animationComponent = (Animation)transform.parent.GetComponentInChildren(typeof(Animation));
        if (characterRigidbody == null && transform.parent != null) characterRigidbody = (Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody));
        rootRotationDefaultRotation = rootRotation.rotation;
        if (transform.parent != null && isGrounded == null) isGrounded = transform.parent.GetComponentInChildren<p>();

        // Initial facing is the sign of the parent's x scale; a scale of 0 counts as 1 because
        // Mathf.Sign returns 1 for 0.
        side = (int)Mathf.Sign(transform.parent.localScale.x);

    }

    public virtual void SetSide(int newSide)
    {
        setNewSide = newSide;
    }

    public virtual void EnableDelay(float delay)
    {
        disableUntil = Time.time + delay;
    }

    public virtual void LateUpdate()
    {
        if (loseStrengthArea != null)
        {
            // The mesh test runs only on every loseStrArea_SkipFrame-th frame, 10 by default; in
            // between the last result is kept.
            if (Time.frameCount % loseStrArea_SkipFrame == 0) charInLoseStrArea.current = loseStrengthArea.TestPoint(transform.position);
        }
        else
        {
            charInLoseStrArea.current = false;
        }
        // Updated after current is set so toggledTrue fires on the frame the character enters.
        charInLoseStrArea.Update();

        if (faceFlyDirection)
        {
            // Moving left faster than the dead zone sets side 1, moving right sets -1; inside the
            // dead zone the side is kept.
            if (characterRigidbody.velocity.x < -faceFlyDirDeadZone) side = 1;
            if (characterRigidbody.velocity.x > faceFlyDirDeadZone) side = -1;
        }

        //switch directions
        if (setNewSide != 0)
        {
            // A side queued by SetSide overrides the velocity choice once and is cleared; 0 means
            // nothing is queued.
            side = setNewSide;
            setNewSide = 0;
        }
        // Mirrors the character by writing side into the parent's x scale while keeping its
        // magnitude.
        transform.parent.localScale = new Vector3(Mathf.Abs(transform.parent.localScale.x) * side, transform.parent.localScale.y, transform.parent.localScale.z);

        //sweat
        if (charInLoseStrArea.toggledTrue && Time.time > disableBaloonUntil && sweatDropBaloonPrefab != null)
        {
            // A sweat balloon appears on entering the area, at most once per disableBaloonDuration
            // seconds, and follows this transform at localPos through its Parent component.
            GameObject dropObj = (GameObject)Instantiate(sweatDropBaloonPrefab);
            Parent dropParent = dropObj.GetComponent<Parent>();
            dropParent.target = transform;
            dropParent.relativePosition = localPos;

            disableBaloonUntil = Time.time + disableBaloonDuration;
        }

        //slowly lose rotation forces
        if (!isGrounded.isGrounded) angle.speed -= angle.current * maintainVerticalAngle * Time.deltaTime;
        else angle.speed -= angle.current * maintainVerticalAngleGround * Time.deltaTime;

        //clamp
        angle.current = Mathf.Clamp(angle.current, angleMin, angleMax);

        //update spring
        angle.Update();

        //rotate if we don't use rb angle
        if (useRBAngle == false) {
            // Without animation driving the root, its rotation is reset every frame before the
            // tilt, so the tilt does not accumulate.
            if (!rootRotationUseAnim) rootRotation.rotation = rootRotationDefaultRotation;
            // The tilt's sign follows side, so a mirrored character tilts the other way in world
            // space.
            rootRotation.RotateAround(rootRotation.position, Vector3.forward, angle.current * side);
        }

        //secondary anims
        for (int i = 0; i < secondaryAnimationObjects.Length; i++) {
            // Each bone's spring target is the angle's rate of change times its multiplier, so it
            // swings while the body turns and settles once the turning stops.
            secondaryAnimationObjects[i].rotation.target = angle.speed * secondaryAnimationObjects[i].multiplier;
            secondaryAnimationObjects[i].rotation.Spring();
            secondaryAnimationObjects[i].bone.RotateAround(secondaryAnimationObjects[i].bone.position, Vector3.forward, secondaryAnimationObjects[i].rotation.current);
        }
    }

    public virtual void FixedUpdate()
    {
        //calculate current angle yo
        Vector3 vec = transform.TransformPoint(angleHandlePos);
        // World-space angle of the handle direction in degrees; an unrotated transform gives 0
        // with the default (1,0,0), or 180 when the parent is mirrored.
        currentAngle = Mathf.Atan2(vec.y - transform.position.y, vec.x - transform.position.x) * Mathf.Rad2Deg;

        //rotate character
        if (useRBAngle) {
            // DeltaAngle gives the shortest signed difference, e.g. from 170 to -170 it is 20, so
            // the torque never turns the long way round.
            deltaAngle = Mathf.DeltaAngle(currentAngle, angle.current);

            characterRigidbody.AddTorque(new Vector3(0,0,deltaAngle * torqueMultiplier * Time.deltaTime));
        }

        //height curve
        if (useHeightCurve) {
            heightCurveVal = heightCurve.Evaluate(isGrounded.avgGroundDistance) * heightCurveVal_Multiplier;
            // A NaN from the curve falls back to full strength.
            if (float.IsNaN(heightCurveVal)) heightCurveVal = 1f;
        } else {
            heightCurveVal = 1f;
        }

        //a curve based thing is activated so apply the values from the anim component in the fcurve array
        if (fCurveArray != null && fCurveArray.length > 0) {
            float thisForce = 0;

            // Walks backwards so RemoveAt(i) doesn't shift the entries still to be visited.
            for (int i = fCurveArray.length-1; i >= 0; i--) {
                WingedFlightCurve wc = (WingedFlightCurve)fCurveArray[i];

                // Each entry adds the curve value at its own age, so overlapping flaps add up
                // before the clamp.
                float value = forceCurve.Evaluate(Time.time - wc.startTime);
                thisForce += value;

                if (wc.wing == Direction.Left) angle.speed -= wingRotationTorque * Time.deltaTime * value * side;
                if (wc.wing == Direction.Right) angle.speed += wingRotationTorque * Time.deltaTime * value * side;

                //remove old curves
                if (Time.time > wc.startTime + curveWingLength) fCurveArray.RemoveAt(i);

            }
            //clamp to max add force
            thisForce = Mathf.Clamp(thisForce, -maxForceAdd, maxForceAdd);

            //apply
            if (fish && !underwater.isUnderwater.current)
                wingForce = 0;
            else
                wingForce = defaultWingForce;

            // Scaled by deltaTime because it is added every physics step for the curve's duration;
            // inside the lose-strength area only the rotation from the curves still applies.
            if (!charInLoseStrArea.current) characterRigidbody.AddForce(new Vector3(-angle.current * horizontalForce * Time.deltaTime, wingForce * thisForce * Time.deltaTime * heightCurveVal, 0));
        }
    }

    public virtual void Update()
    {
        // The push waits wingApplyForceTime / leftWingSpeed after the flap started; applyLeftForce
        // was set when that flap began.
        if (applyLeftForce && Time.time > lastFlapLeftTime + wingApplyForceTime / leftWingSpeed)
        {
            if (useForceCurve)
            {
                WingedFlightCurve wc = new WingedFlightCurve();
                wc.startTime = Time.time;
                wc.wing = Direction.Left;
                fCurveArray.Push(wc);
            }
            else
            {
                if (!charInLoseStrArea.current)
                {
                    if (fish && !underwater.isUnderwater.current)
                        wingForce = 0;
                    else
                        wingForce = defaultWingForce;
                    // A single push without deltaTime: lift is wingForce times the height-curve
                    // value, and sideways force opposes the angle, e.g. angle 10 with
                    // horizontalForce 2 gives -20 on x.
                    characterRigidbody.AddForce(new Vector3(-angle.current * horizontalForce, wingForce * heightCurveVal, 0));
                }
                // The rotation kick applies even inside the lose-strength area.
                angle.speed -= wingRotationTorque * side;
            }

            applyLeftForce = false;

        }
        if (applyRightForce && Time.time > lastFlapRightTime + wingApplyForceTime / rightWingSpeed)
        {
            if (useForceCurve)
            {
                WingedFlightCurve wc = new WingedFlightCurve();
                wc.startTime = Time.time;
                wc.wing = Direction.Right;
                fCurveArray.Push(wc);
            }
            else
            {
                if (!charInLoseStrArea.current)
                {
                    if (fish && !underwater.isUnderwater.current)
                        wingForce = 0;
                    else
                        wingForce = defaultWingForce;
                    characterRigidbody.AddForce(new Vector3(-angle.current * horizontalForce, wingForce * heightCurveVal, 0));
                }
                // Opposite sign to the left wing, so alternating flaps cancel each other's spin.
                angle.speed += wingRotationTorque * side;
            }

            applyRightForce = false;

        }

        //handle input
        if (allowInput && input != null)
            if (side == 1) {
                // B flaps the left wing and A the right when side is 1; the mapping swaps when
                // side is -1.
                if (input.inputButtonB.pressed)
                    flapLeft = true;
                if (input.inputButtonA.pressed)
                    flapRight = true;
            } else {
                if (input.inputButtonA.pressed)
                    flapLeft = true;
                if (input.inputButtonB.pressed)
                    flapRight = true;
            }


        //detect if we have double wing angle or not
        bool doWing = !(angle.current == Mathf.Clamp(angle.current, angleMin+doubleWing_Max, angleMax - doubleWing_Max));
        bool doRightApply = false;
        bool doLeftApply = false;

        // EnableDelay blocks new flaps until disableUntil; requests made meanwhile stay set and
        // act once it passes.
        if (Time.time > disableUntil)
        {
            //right flap priority?
            if (flapRight && Time.time > lastFlapRightTime + animationComponent[rightWingAnimation.name].clip.length / animationComponent[rightWingAnimation.name].speed) {
                doRightApply = true;
                applyRightForce = true;
                // doWing is set when the angle is more than doubleWing_Max inside either limit,
                // e.g. past ±30 with limits ±40 and 10; the other wing then animates too, but only
                // the requested wing gets its push.
                if (doWing) doLeftApply = true;
            }
            if (flapLeft && Time.time > lastFlapLeftTime + animationComponent[leftWingAnimation.name].clip.length / animationComponent[leftWingAnimation.name].speed) {
                doLeftApply = true;
                applyLeftForce = true;
                if (doWing) doRightApply = true;
            }

            //if we are clicking too fast, simply keep the average
            if (flapRight && flapLeft && lastFlapLeftTime < lastFlapRightTime) lastFlapLeftTime = lastFlapRightTime;

            if (doRightApply) FlapRight();
            if (doLeftApply) FlapLeft();

            flapLeft = false;
            flapRight = false;
        }

        // The weight target drops to 0 before the clip ends, leaving 1/speed seconds to blend out;
        // e.g. a 0.5 s clip, wing speed 1 and weight speed 5 start fading 0.3 s after the flap.
        if (Time.time > lastFlapLeftTime + animationComponent[leftWingAnimation.name].clip.length / leftWingSpeed - 1/leftWingWeight.speed) leftWingWeight.target = 0;

        if (Time.time > lastFlapRightTime + animationComponent[rightWingAnimation.name].clip.length / rightWingSpeed - 1 / rightWingWeight.speed) rightWingWeight.target = 0;

        leftWingWeight.Lerp();
        rightWingWeight.Lerp();

        animationComponent[leftWingAnimation.name].weight = leftWingWeight.current;
        animationComponent[rightWingAnimation.name].weight = rightWingWeight.current;

    }

    public virtual void FlapLeft()
    {
        leftWingWeight.target = 1f;

        animationComponent[leftWingAnimation.name].enabled = true;
        // Restarts the clip from 0 as an additive layer limited to the wing bone, at the mean of
        // the fast and normal speeds, 1.0 with the defaults 1.1 and 0.9.
        animationComponent[leftWingAnimation.name].speed = (fastWingSpeed + normalWingSpeed) * 0.5f;
        animationComponent[leftWingAnimation.name].layer = layer;
        animationComponent[leftWingAnimation.name].time = 0;
        animationComponent[leftWingAnimation.name].AddMixingTransform(leftWingBone);
        animationComponent[leftWingAnimation.name].blendMode = AnimationBlendMode.Additive;

        lastFlapLeftTime = Time.time;

        if (flapSounds != null && flapSounds.Length > 0)
        {
            // Picks a random source from flapSounds and gives it a random pitch in flapPitchRange.
            int randomNumber = (int)Mathf.Floor(UnityEngine.Random.value * flapSounds.Length);
            flapSounds[randomNumber].pitch = UnityEngine.Random.Range(flapPitchRange.x,flapPitchRange.y);
            flapSounds[randomNumber].Play();
        }
    }

    public virtual void FlapRight()
    {
        rightWingWeight.target = 1f;

        animationComponent[rightWingAnimation.name].enabled = true;
        animationComponent[rightWingAnimation.name].speed = (fastWingSpeed + normalWingSpeed) * 0.5f;
        animationComponent[rightWingAnimation.name].layer = layer;
        animationComponent[rightWingAnimation.name].time = 0;
        animationComponent[rightWingAnimation.name].AddMixingTransform(rightWingBone);
        animationComponent[rightWingAnimation.name].blendMode = AnimationBlendMode.Additive;

        lastFlapRightTime = Time.time;

        if (flapSounds != null && flapSounds.Length > 0)
        {
            // The right flap plays a random source without changing its pitch.
            flapSounds[(int)Mathf.Floor(UnityEngine.Random.value * flapSounds.Length)].Play();
        }
    }
}
