/*
 * Steers an AI character by writing into its ControllerInput: a horizontal axis value plus short
 * taps on buttons A and B. Each Update picks a targetPosition. It starts from the target
 * transform, sampled at random intervals, is replaced by a flee point near an EnemyKeepDistance,
 * and is replaced by forceTargetPosVal when forcing is on. It then computes moveVector from the x
 * gap and handles stairs by comparing heights with the stair bounds. It decides walking and
 * jumping, updates onTarget with a hysteresis band, and releases buttons after 0.05 s. A thought
 * balloon is shown while movement is disabled with useDisableAnim set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MovementAI : MonoBehaviour {
    public Transform character;
    public ControllerInput controller;
    public SideMovement sideMovement;
    public SideDetection sideDetection;
    public p isGrounded;
    public UnderWater underWater;
    public PickableRigidbody pickedRB;

    //Debug and custom value get
    [Space(20)]
    public float horizontalInput;
    public float moveVector;
    public float hDistance;

    [Space(20)]
    public bool enableMovement;
    [Space(20)]
    public ToggleBoolean onTarget;
    public Transform target;
    public Vector3 targetPosition;
    public float nextTargetUpdateTime;
    public Vector2 targetUpdateEvery = new Vector2(0.1f, 0.3f);
    [Space(20)]
    public float preciseUntil;
    public float preciseDist = 0.2f;
    [Space(20)]
    public float moveTowardsTargetDistance = 1.5f;
    public float useMoveTowardsTargetDist;
    [Space(20)]
    public float stopMovingDistance = 0.5f;
    public float useStopMovingDist;
    [Space(20)]
    public float blockDistanceCheck = 1.1f;
    public float offset;
    public bool runAwayMode;
    [Space(20)]
    public float disableUntil;
    public float disableJumpUntil;
    public bool disable;

    [Space(40)]
    public bool targetInStairCollider;
    public StairCollider[] allStairs;
    public float nearStairDistance = 6;
    public StairCollider stairCloseby;
    public StairCollider previousStairCloseBy;
    public StairCharacter stairCharacter;
    public float stairTurnAroundUntil;
    public float stairTurnAruondDuration = 3;
    public Timer getTimer;

    [Space(20)]
    public bool debug;
    [Space(20)]
    public float needToSwimUpHeight = 1;

    //Button press
    public Timer buttonTimer;

    [Space(20)]
    //Force Target Position value
    public bool forceTargetPos;
    public Vector3 forceTargetPosVal;
    public bool faceTgtOnTgt = true;

    [Space(20)]
    //Keep enemy distance value
    public bool keepEnemyDist;
    public EnemyKeepDistance[] keepDist;
    public ToggleBoolean getKeepDist;
    public bool keepingDist;

    [Space(20)]
    //Disable anim when disabling movement and has anim enabled
    public bool useDisableAnim;
    public PlayLoopAnimation disabledMovement_LoopAnim;

    [Space(20)]
    //Thought Baloon prefab
    public GameObject baloonThoughtPrefab;
    public GameObject baloonThought;
    public AlphaControl baloonThought_AlphaControl;
    public float baloonThought_AlphaLerpSpeed = 10;
    public ToggleBoolean baloonThought_Show;
    public float baloonThought_HideDelay = 1;
    public Renderer baloonThought_IconRend;
    public Texture baloonThought_SandWatchTexture;
    public Texture baloonThought_LightbulbTexture;

    [Space(20)]
    public int forceMovementAI_CurrentPriority = 0;
    /// <summary>
    /// Update starts this every frame. Any priority raised during a frame is cleared back to 0 at
    /// that frame's end and must be raised again in the next.
    /// </summary>
    public virtual IEnumerator ResetForceMovementAIPriority() {
        yield return new WaitForEndOfFrame();
        forceMovementAI_CurrentPriority = 0;
    }

    //Load Textures
    public virtual void LoadBaloonThoughtTextures() {
        // Loads only textures not already assigned, so values set in the inspector are kept.
        if (baloonThought_SandWatchTexture == null)
            baloonThought_SandWatchTexture = Resources.Load("Textures/GUI/Baloons/Baloon Sand Watch", typeof(Texture)) as Texture;

        if (baloonThought_LightbulbTexture == null)
            baloonThought_LightbulbTexture = Resources.Load("Textures/GUI/Baloons/Baloon Lightbulb", typeof(Texture)) as Texture;
    }

    public virtual void CharacterDestroy() {
        if (baloonThought != null)
            Destroy(baloonThought);
    }

    //Baloon Thought load
    public virtual void LoadBaloonThought() {
        // Expects the prefab to have a child "Small 1" with a PropAttach and a child "Main/Icon"
        // with a Renderer. The small bubble attaches to the parent character, or to this object
        // when it has no parent.
        if (baloonThoughtPrefab != null) {
            baloonThought = (GameObject)Instantiate(baloonThoughtPrefab);
            baloonThought.transform.position = transform.position;

            Transform child = baloonThought.transform.Find("Small 1");
            PropAttach childPA = child.GetComponent<PropAttach>();
            childPA.FindBoneForChar(transform.parent != null ? transform.parent : transform);

            baloonThought_AlphaControl = baloonThought.GetComponent<AlphaControl>();

            Transform icon = baloonThought.transform.Find("Main/Icon");
            baloonThought_IconRend = icon.GetComponent<Renderer>();
        }
    }

    /// <summary>
    /// Must be called every frame to keep the balloon visible, because HideThoughtBaloon clears
    /// baloonThought_Show.current at the start of each Update. Alpha moves toward 1 by speed ×
    /// deltaTime of the remaining gap, e.g. 10 × 0.016 = 0.16 per frame.
    /// </summary>
    public virtual void ShowThoughtBaloon() {
        if (baloonThought == null)
            LoadBaloonThought();

        if (baloonThought != null) {
            //Activate hide baloonThought gameObject
            if (baloonThought.activeSelf == false) {
                baloonThought.SetActive(true);
                baloonThought.transform.position = transform.position;
            }

            baloonThought_AlphaControl.mainAlpha = Mathf.Lerp(baloonThought_AlphaControl.mainAlpha, 1, baloonThought_AlphaLerpSpeed * Time.deltaTime);
        }

        baloonThought_Show.current = true;
    }

    public virtual void HideThoughtBaloon() {
        if (baloonThought != null) {
            // The toggle is updated before current is forced false, so a Show call made since the
            // last Update still counts as shown this frame.
            baloonThought_Show.Update();

            //Hide baloon thought and then deactivate gameObject
            if (baloonThought_Show.current == false && Time.time > baloonThought_Show.toggledFalseTime + baloonThought_HideDelay) {
                baloonThought_AlphaControl.mainAlpha = Mathf.Lerp(baloonThought_AlphaControl.mainAlpha, 0, baloonThought_AlphaLerpSpeed * Time.deltaTime);
                // The balloon is deactivated only after baloonThought_HideDelay seconds without a
                // show and after alpha has dropped below 0.05.
                if (baloonThought_AlphaControl.mainAlpha < 0.05f)
                    baloonThought.SetActive(false);
            }

            baloonThought_Show.current = false;
        }
    }

    public virtual void DisableAnim() {
        if (disabledMovement_LoopAnim != null) {
            // The loop animation and balloon play only while movement is disabled, useDisableAnim
            // is set and the character is not being carried through pickedRB.
            if (useDisableAnim && enableMovement == false) {
                if (pickedRB == null || pickedRB.beingPicked.current == false) {
                    disabledMovement_LoopAnim.animationPlay.current = true;
                    ShowThoughtBaloon();
                }
                else
                    disabledMovement_LoopAnim.animationPlay.current = false;
            }
            else
                disabledMovement_LoopAnim.animationPlay.current = false;
        }

        //Baloon Thought
        if (baloonThought_IconRend != null && disabledMovement_LoopAnim.animationPlay.toggledTrue) {
            // The sand-watch icon is assigned once, on the frame the loop animation turns on.
            baloonThought_IconRend.material.mainTexture = baloonThought_SandWatchTexture;
        }
    }

    /// <summary>
    /// Only the x component is used, with y and z set to zero. forceTargetPos stays set until
    /// cleared elsewhere, and while set it overrides the target and keep-distance positions on
    /// every Update.
    /// </summary>
    public virtual void ForceTargetPos(float pos) {
        enableMovement = true;
        forceTargetPos = true;
        forceTargetPosVal = new Vector3(pos, 0, 0);
    }

    public virtual void DisableMovement() {
        enableMovement = false;
    }

    /// <summary>
    /// Fills only references that are still null, searching the character and its children.
    /// </summary>
    public virtual void Setup(Transform setCharacter) {
        character = setCharacter;

        if (controller == null)
            controller = character.GetComponentInChildren(typeof(ControllerInput)) as ControllerInput;

        if (sideMovement == null)
            sideMovement = character.GetComponentInChildren(typeof(SideMovement)) as SideMovement;

        if (sideDetection == null)
            sideDetection = character.GetComponentInChildren(typeof(SideDetection)) as SideDetection;

        if (isGrounded == null)
            isGrounded = character.GetComponentInChildren(typeof(p)) as p;

        if (underWater == null)
            underWater = character.GetComponentInChildren(typeof(UnderWater)) as UnderWater;

        if (pickedRB == null)
            pickedRB = character.GetComponentInChildren<PickableRigidbody>();
    }

    public virtual void Start() {
        LoadBaloonThoughtTextures();

        if (baloonThoughtPrefab == null)
            baloonThoughtPrefab = Resources.Load("Prefabs/GUI/Baloons/For Cat/Baloon Thought_Cat", typeof(GameObject)) as GameObject;

        // The character defaults to the parent, or to this object when there is no parent.
        if (character == null && transform.parent != null)
            Setup(transform.parent);
        else if (character == null && transform.parent == null)
            Setup(transform);

        GetStairs();

        // getTimer.every defaults to 6 seconds when left at 0.
        if (getTimer.every == 0)
            getTimer.every = 6;

        StartCoroutine(GetKeepDist());

        buttonTimer.every = 0.1f;
        // PressA and PressB act only while this timer is current: about every 0.1 s, randomized by
        // 0.03 s.
        buttonTimer.randomize = 0.03f;
    }

    public virtual void GetStairs() {
        allStairs = FindObjectsOfType<StairCollider>() as StairCollider[];
    }

    /// <summary>
    /// Waits for end of frame, then collects every EnemyKeepDistance in the scene except one whose
    /// child MovementAI is this component. Clearing getKeepDist at the end lets a later null entry
    /// trigger another refresh.
    /// </summary>
    public virtual System.Collections.IEnumerator GetKeepDist() {
        yield return new WaitForEndOfFrame();

        var keepDistArray = new UnityScript.Lang.Array();

        EnemyKeepDistance[] allKeepDist = FindObjectsOfType<EnemyKeepDistance>();
        for (int i = 0; i < allKeepDist.Length; i++) {
            MovementAI movAI = allKeepDist[i].GetComponentInChildren<MovementAI>();
            if (movAI == null || movAI != this)
                keepDistArray.Add(allKeepDist[i]);
        }

        keepDist = keepDistArray.ToBuiltin(typeof(EnemyKeepDistance)) as EnemyKeepDistance[];

        getKeepDist.current = false;
    }

    public virtual void Update() {
        StartCoroutine(ResetForceMovementAIPriority());

        HideThoughtBaloon();

        getKeepDist.Update();
        if (getKeepDist.toggledTrue)
            StartCoroutine(GetKeepDist());

        // Until preciseUntil, both thresholds drop to preciseDist. With the default 0.2, the
        // character keeps walking until it is within 0.2 instead of 0.5.
        if (Time.time > preciseUntil) {
            useStopMovingDist = stopMovingDistance;
            useMoveTowardsTargetDist = moveTowardsTargetDistance;
        }
        else {
            useStopMovingDist = preciseDist;
            useMoveTowardsTargetDist = preciseDist;
        }

        buttonTimer.Update();

        // While disable is set, everything below is skipped: target selection, input, onTarget and
        // the timed button release.
        if (disable) return;

        //Target pos
        if (target != null) {
            if (Time.time > nextTargetUpdateTime) {
                // The target transform is sampled only at random intervals, 0.1 to 0.3 s by
                // default, so targetPosition trails a moving target.
                nextTargetUpdateTime = Time.time + Random.Range(targetUpdateEvery.x, targetUpdateEvery.y);
                targetPosition = target.position + new Vector3(offset, 0, 0);
            }
        }

        //Keep enemy distance
        keepingDist = false;
        if (keepEnemyDist && keepDist != null) {
            for (int i = 0; i < keepDist.Length; i++) {
                // A destroyed entry raises getKeepDist. The rising edge in the next Update starts
                // GetKeepDist, which rebuilds the array.
                if (keepDist[i] == null) {
                    getKeepDist.current = true;
                    continue;
                }
                // Only the first enabled enemy in range is fled from, because break ignores the
                // rest. Example: a character at x 0 and an enemy at x 2 with distance 3 give a
                // target at x -3.
                if (Vector3.Distance(transform.position, keepDist[i].transform.position) < keepDist[i].distance && keepDist[i].disable == false) {
                    // The target lies the keep distance away from this character, in the flee
                    // direction.
                    targetPosition = transform.position + (transform.position - keepDist[i].transform.position).normalized * keepDist[i].distance;
                    keepingDist = true;
                    break;
                }
            }
        }

        //Force target pos
        if (forceTargetPos)
            targetPosition = forceTargetPosVal;

        //Movement
        moveVector = character.position.x - targetPosition.x;
        // moveVector is positive when the character is right of the target. Example: character x 5
        // and target x 3 give 2, and hDistance 2.
        hDistance = Mathf.Abs(moveVector);

        //Stairs
        stairCloseby = null;
        // stairCloseby ends up as the last stair in array order within nearStairDistance, which is
        // not necessarily the nearest.
        for (int i = 0; i < allStairs.Length; i++) {
            if (allStairs[i] == null)
                continue;

            if (Vector3.Distance(transform.position, allStairs[i].transform.position) < nearStairDistance)
                stairCloseby = allStairs[i];
        }

        // stairCharacter is looked up only when the nearby stair changes, taking the entry whose
        // character matches this one. It keeps its old value if none matches.
        if (previousStairCloseBy != stairCloseby) {
            previousStairCloseBy = stairCloseby;

            if (stairCloseby != null) {
                for (int i = 0; i < stairCloseby.stairCharacters.Length; i++) {
                    if (stairCloseby.stairCharacters[i].character == character)
                        stairCharacter = stairCloseby.stairCharacters[i];
                }
            }
        }

        targetInStairCollider = false;
        // Below, the character and the target are placed on a side of the stair by comparing their
        // y with the bounds' center y.
        if (stairCloseby != null && stairCloseby.bounds.Contains(targetPosition))
            targetInStairCollider = true;

        DisableAnim();

        if (enableMovement && Time.time > disableUntil) {    //Detects if should move
            //Setup variables

            //Stairs
            if (targetInStairCollider) {
                horizontalInput = 0;

                //Detect char and target at different sides
                bool targetAbove = false;
                bool charAbove = false;
                if (targetPosition.y > stairCloseby.bounds.center.y)
                    targetAbove = true;
                else
                    targetAbove = false;

                if (transform.position.y > stairCloseby.bounds.center.y)
                    charAbove = true;
                else
                    charAbove = false;

                //Both at same side
                if (targetAbove == charAbove) {
                    FollowInput();
                }
                else {
                    //Go to opposite side
                    if (stairCloseby.invert)
                        horizontalInput = 1;
                    else
                        horizontalInput = -1;

                    // Once the character's relative x passes switchAt, the input is reversed for
                    // stairTurnAruondDuration seconds, 3 by default. The window is pushed forward
                    // on each frame the condition still holds.
                    if (stairCharacter.relativePos.x > stairCharacter.switchAt)
                        stairTurnAroundUntil = Time.time + stairTurnAruondDuration;

                    if (Time.time < stairTurnAroundUntil)
                        horizontalInput = -horizontalInput;
                }

                //Debug
                if (debug)
                    Debug.DrawLine(character.position, targetPosition, Color.cyan);
            }
            else {
                // FollowInput can leave horizontalInput at its previous value; see its thresholds.
                FollowInput();

                //Run away enemy mode
                if (runAwayMode)
                    horizontalInput = -moveVector;

                //Side following
                if (faceTgtOnTgt || !faceTgtOnTgt && !onTarget.current)
                    if (!runAwayMode) sideMovement.currentSide = (int)Mathf.Sign(moveVector);

                //Jump to reach target
                if (!onTarget.current && hDistance > useMoveTowardsTargetDist) {
                    //Jumping in base of target height
                    if (moveVector > 0 && sideDetection.rightDistance < blockDistanceCheck) {
                        // A wall nearer than blockDistanceCheck, or a drop, on the side matching
                        // moveVector's sign triggers B. A positive moveVector pairs with the
                        // right-side checks.
                        PressB();
                    }

                    if (moveVector < 0 && sideDetection.leftDistance < blockDistanceCheck) {
                        PressB();
                    }

                    //Jumping way above target height
                    if (moveVector > 0 && sideDetection.HasRightDrop()) {
                        PressB();
                    }

                    if (moveVector < 0 && sideDetection.HasLeftDrop()) {
                        PressB();
                    }
                }

                //Jump and swim to go up
                if (underWater.isUnderwater.current) {
                    // Example: a target 1.5 above the character exceeds needToSwimUpHeight of 1,
                    // so B is pressed to swim up.
                    float heightDif = targetPosition.y - character.position.y;
                    if (heightDif > needToSwimUpHeight)
                        PressB();
                }
            }
        }
        else    //Cant move
            horizontalInput = 0;

        //Target detect
        if (Mathf.Abs(moveVector) > useMoveTowardsTargetDist)
            onTarget.current = false;

        // The two thresholds form a band. With the defaults 1.5 and 0.5, a distance of 1.0 keeps
        // whatever onTarget was. The character stops within 0.5 and starts again only beyond 1.5.
        if (Mathf.Abs(moveVector) < useStopMovingDist)
            onTarget.current = true;

        // Updated after both assignments so toggledTrue marks arrival for readers such as
        // PatrolAI.
        onTarget.Update();

        if (horizontalInput != 0)
            DebugUtility.DrawArrow(transform.position, Vector3.left * horizontalInput);

        //Send input axis to character and then reset
        if (onTarget.current == false)
            controller.inputAxis.target.x = Mathf.Clamp(horizontalInput, -1, 1);
        else
            controller.inputAxis.target.x = 0;

        //Debug target pos
        if (debug)
            DebugUtility.DrawPoint(targetPosition, 1.5f, Color.cyan);

        //Disable jump and swim
        if (controller.inputButtonA.pressed && Time.time > controller.inputButtonA.lastDownTime + 0.05f)
            controller.inputButtonA.pressed = false;

        // Each button is released 0.05 s after its last press, so PressA and PressB produce short
        // taps.
        if (controller.inputButtonB.pressed && Time.time > controller.inputButtonB.lastDownTime + 0.05f)
            controller.inputButtonB.pressed = false;
    }

    //Jump
    public virtual void PressA() {
        // Presses are ignored before disableJumpUntil and on frames when buttonTimer is not
        // current.
        if (Time.time < disableJumpUntil)
            return;

        if (buttonTimer.current) {
            controller.inputButtonA.pressed = true;
            controller.inputButtonA.down = true;
            controller.inputButtonA.lastDownTime = Time.time;
        }
    }

    //Jump and Swim
    public virtual void PressB() {
        // Same gating as PressA. This class uses B for both jumping and swimming up.
        if (Time.time < disableJumpUntil)
            return;

        if (buttonTimer.current) {
            controller.inputButtonB.pressed = true;
            controller.inputButtonB.down = true;
            controller.inputButtonB.lastDownTime = Time.time;
        }
    }

    //Stop following
    public virtual void StopFollowing() {
        // Clears the target transform, but targetPosition keeps its last value.
        enableMovement = false;
        target = null;
        horizontalInput = 0;
    }

    /// <summary>
    /// horizontalInput takes the sign of moveVector beyond useMoveTowardsTargetDist and becomes 0
    /// within useStopMovingDist. In between it keeps its previous value, so a walk already under
    /// way continues to the stop distance.
    /// </summary>
    public virtual void FollowInput() {
        //Determine Input
        if (hDistance > useMoveTowardsTargetDist) {
            if (moveVector < 0)
                horizontalInput = -1;

            if (moveVector > 0)
                horizontalInput = 1;
        }

        if (hDistance < useStopMovingDist)
            horizontalInput = 0;
    }

    //Scene Editor Debug
    public virtual void OnDrawGizmosSelected() { }

    public virtual void Main() { }
}
