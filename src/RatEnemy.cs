/*
 * Drives a rat enemy as a per-frame state machine over RatAIStages. Each Update refreshes scene
 * lookups on timers and recomputes distances, sides and who holds the key or a bomb. It then runs
 * the branch for currentStage, which steers MovementAI, sets facing through SideMovement and
 * presses controller buttons through PressButton. Bomb checks run before that branch and can
 * replace whatever stage is set, and the stage branches hand control to one another by assigning
 * currentStage. Start must run first to fill components, timer intervals, key, player and the hold
 * point. The public setters let other scripts disable the AI, switch it to guarding and change
 * ranges.
 */
using UnityEngine;

[System.Serializable]

public class RatEnemy : MonoBehaviour
{
    [Header("-------------------Comps--------------------")]
    public ControllerInput controller;
    public MovementAI movementAI;
    public SideMovement sideMovement;
    public JumpSwim jumpSwim;
    public Rigidbody ratRigidbody;
    public PickUpRigidbody pickUpRB;
    public MeleeAttackSimple meleeAttack;
    public Hurt characterHurt;

    [Space(10)]

    public Health playerHealth;
    public JumpSwim playerJumpSwim;
    /// <summary>
    /// Only its isGrounded value is read, in HoldPosition. The rat presses B when the player is
    /// close and isGrounded is false, and attacks only when it is true.
    /// </summary>
    public p playerIsGrounded;

    [Space(10)]

    public AudioSource passKeySound;

    [Header("-------------------Input--------------------")]

    public bool autoFindComponents = true;

    [Space(10)]

    [Header("Misc values: ")]
    public float stopVelocity = 0.1f;
    /// <summary>
    /// GetClosestCat ignores any cat more than this far above or below the rat, and drops the
    /// current closest cat once it passes this limit.
    /// </summary>
    public float maxVerticalDistance = 3;
    /// <summary>
    /// The shared trigger distance for noticing the key, the player and bombs, for chasing in
    /// PlacingBomb, and for choosing a cat to steal.
    /// </summary>
    public float detectRange = 5;

    [Space(10)]

    public float delayAttack = 0;
    public float attackTimeLeft = 0;
  
    [Header("Player related values: ")]

    [Space(10)]

    public bool getPlayerByTag = true;
    public string playerTag = "Player";

    /// <summary>
    /// Required whenever the rat is in WaitingPlayer, or in PlacingBomb with the player out of
    /// detectRange, because its position is read without a null check.
    /// </summary>
    public Transform waitingPlayerPosition;

    /// <summary>
    /// Facing the player within this distance counts as the player being in front, which drives the
    /// attack countdown.
    /// </summary>
    public float playerAttackRange = 2;
    /// <summary>
    /// AttackingPlayer aims this far from the player, toward the rat's own side, so the rat stops
    /// beside the player instead of on top of it.
    /// </summary>
    public float attackDistance = 0.5f;
    /// <summary>
    /// AttackingPlayer goes back to WaitingPlayer once the player is farther than this.
    /// </summary>
    public float playerEscapeRange = 6;
    /// <summary>
    /// After the player is first met in front, the rat keeps attacking for this many seconds before
    /// it may switch to a nearby cat.
    /// </summary>
    public float focusOnPlayerDuration = 3;

    [Header("Cats related values: ")]

    [Space(10)]

    public string catTag = "Cat";
    /// <summary>
    /// If the interval is left at 0, Start sets it to 2 seconds; each time it fires, the cat list
    /// is rebuilt.
    /// </summary>
    public Timer getCatTimer;

    [Space(10)]

    public bool stealCats = true;

    [Header("Key related values: ")]

    [Space(10)]
    public float predictVelocityMultiplier = 2;
    /// <summary>
    /// In AskForKey, the rat stands this far from the rat holding the key, on its own side, or this
    /// far past the player, away from that rat.
    /// </summary>
    public float keyAskDistance = 2;   
    public float waitDurationAfterPassingKey = 1;
    /// <summary>
    /// The throw speed per unit of distance between the two rats: x horizontal, y upward. The
    /// result is clamped by maxKeyThrowVelocity.
    /// </summary>
    public Vector2 keyThrowVelocity = new Vector2(10, 20);
    public float maxThrowDistance = 4;
    public float maxKeyThrowVelocity = 10;
    /// <summary>
    /// Escape always runs for the escape point when the player is closer than this, even if the
    /// player is on the far side.
    /// </summary>
    public float forceFleeDistance = 1;
    /// <summary>
    /// In AskForKey, a player farther than this makes the rat follow the key holder instead of the
    /// player.
    /// </summary>
    public float askFromCharacterOtherSideDist = 6;
    public float keyThrowForceDuration = 0.5f;
    public float followRatIfTooFarDist = 5;
    public float waitTooLongDuration = 3;

    /// <summary>
    /// Seconds the rat must stay within pickUpDistance of a loose key before it presses A to take
    /// it.
    /// </summary>
    public float keyPickDelay = 0;

    /// <summary>
    /// After picking up the key, the rat stands still this long before Escape lets it run.
    /// </summary>
    public float keyPicked_StandDuration = 0;

    [Space(10)]

    public bool stealKey = true;

    [Header("Hold Pos values: ")]

    [Space(10)]

    public float adjustHoldPosDistance = 1.5f;
    /// <summary>
    /// HoldPosition clamps the hold point's x to startPos.x plus or minus this value.
    /// </summary>
    public float holdRange = 4;
    public float jumpWithPlayerDist = 2;
    public float minAttackVelocity = 1;
    public float attackRange = 1.5f;
    /// <summary>
    /// The facing, as a side value, used once the rat stands still on its waiting point.
    /// </summary>
    public int guardSide = -1;
    public float forceFacePlayerDistance = 3;
    /// <summary>
    /// How far the player may pass the rat in shieldDirection before the hold point is moved after
    /// the player.
    /// </summary>
    public float allowPastDist = 0.5f;


    [Space(10)]

    [Header("Bomb values: ")]

    public bool useBombs = false;

    public string bombTag = "Bomb";

    /// <summary>
    /// A bomb that was picked up is ignored by the bomb scan for this many seconds, counted from
    /// when its pickup flag last turned true.
    /// </summary>
    public float bombPickAgainDelay = 6;

    [Header("------------------Values--------------------")]


    [Header("Misc values: ")]

    public RatAIStages currentStage;

    public RatAIStages previousStage;

    /// <summary>
    /// True when currentStage differs from the value stored at the end of the previous Update, that
    /// is, when it was changed between frames.
    /// </summary>
    public bool changedStage = false;

    public bool receivedFirstHit = false;

    /// <summary>
    /// Like playerSide and keySide: the sign of this rat's x minus the target's x. It is 1 when the
    /// escape point is left of or level with the rat, and -1 when it is right.
    /// </summary>
    public int escapeLocationSide = 0;

    /// <summary>
    /// Limits PressButton to moments when this timer is current; Start gives it a 0.1 second
    /// interval if left at 0.
    /// </summary>
    public Timer buttonTimer;

    public float pickUpDistance = 1;


    [Space(10)]

    [Header("Player related values: ")]

    public Transform player;
  
    public bool playerFirstDetected = false;
    public float playerFirstDetectTime = 0;

    /// <summary>
    /// Sign of the rat's x minus the player's x. Assigning it to sideMovement.currentSide turns the
    /// rat toward the player. For example, a rat at x 5 and a player at x 2 give 1.
    /// </summary>
    public float playerSide;
    public float playerDistance;
    public bool playerInFront;

    [Header("Cats related values: ")]

    [Space(10)]

    public Transform[] allCats;
    public Transform closestCat;
    public float closestCatDistance;
    public float closestCatSide;
   

    public float catEscapeRange = 6;

    /// <summary>
    /// In StealingCat, current is recomputed each frame from what the rat is holding before Update
    /// is called on it.
    /// </summary>
    public ToggleBoolean hasTheCat;

    /// <summary>
    /// Must hold at least one entry, since Update indexes it every frame. Escape walks through it
    /// in order and wraps to 0.
    /// </summary>
    public Transform[] escapeLocation;
    public int currentEscapeLocation = 0;

    public float waitDuration = 0.5f;

    public string cageTag = "Cage";

    [Space(10)]

    [Header("Key related values: ")]

    public Transform key;
    public Timer getItemTimer;
  

    public string keyTag = "Key";
    /// <summary>
    /// Looked up from the key's children only while this field is null. Its beingPicked and
    /// pickingObject show who carries the key.
    /// </summary>
    public PickableRigidbody keyPickableRB;

    /// <summary>
    /// In AskForKey, the first throw condition needs the holder to be farther than the min and
    /// nearer than the max of these two ranges.
    /// </summary>
    public float minKeyDistanceRange = 1.5f;
    public float maxKeyDistanceRange = 4;

    public ToggleBoolean hasTheKey;
    public bool otherRatHasKey;
    public string ratTag = "Rat";

    /// <summary>
    /// Set true on a key holder when another rat makes it throw the key. While its own flag is
    /// true, a rat in AskForKey starts no throw, and it clears the flag once
    /// waitDurationAfterPassingKey has passed since the flag turned true.
    /// </summary>
    public ToggleBoolean passedKey;
    public int keySide;

    public float tooLongOnTargetDuration = 1.5f;

    /// <summary>
    /// The RunWithKey give-up countdown: it is refilled to waitTooLongDuration while both key and
    /// player are within detectRange, and it drains otherwise.
    /// </summary>
    public float waitTooLongTimeLeft;

    /// <summary>
    /// Recomputed each frame from how long the key has been held; RunWithKey also forces it true
    /// while the give-up countdown drains. When true, Escape keeps the rat in place.
    /// </summary>
    public bool escapeHoldStill = false;

    public bool playerHasTheKey = false;

    public float keyDistance;

    public Timer followRatOrPlayerTimer;

    /// <summary>
    /// Whom AskForKey follows. followNoneUntil, changeValue and maxChangeValue stop rapid
    /// switching: each switch adds 1 to changeValue, Update takes off 1 per second, and going above
    /// maxChangeValue makes the rat stand still for followNoneDuration. With the defaults, three
    /// switches within about a second give a one second pause.
    /// </summary>
    public RatOrPlayer followRatOrPlayer;
    
    public RatOrPlayer previousFollowRatOrPlayer;

    public float maxChangeValue = 2;
    public float changeValue = 0;
    public float followNoneDuration = 1;
    public float followNoneUntil = 0;

    public float keyPickDelayTimeLeft = 0;

    [Header("Hold Pos values: ")]

    [Space(10)]

    public Vector3 startPos;

    /// <summary>
    /// The world position of the hold child, captured once in GetHoldDefaultPos; HoldPosition moves
    /// the hold child back here when goBack fires.
    /// </summary>
    public Vector3 holdPositionDefaultLocation;
    public Transform holdPositionLocation;

    /// <summary>
    /// A side value of -1 or 1. HoldPosition moves the hold point after a player who passes the rat
    /// on this side, and faces this way when idle.
    /// </summary>
    public int shieldDirection = -1;

    /// <summary>
    /// Start gives it a 3 second interval if left at 0. HoldPosition pushes its next time forward
    /// while the player is close and in front.
    /// </summary>
    public Timer goBack;

    [Space(10)]

    [Header("Bomb values: ")]

    public GameObject[] bombs;

    public Fuse[] bombsFuses;
    public PickableRigidbody[] bombs_PRB;


    public GameObject closestBomb;

    public float dropBombDist = 2;

    public bool hasBomb = false;

    /// <summary>
    /// Counts down only while canDropBomb is true and is reset to dropBombDelay otherwise.
    /// canDropBomb latches true once the player comes within dropBombDist while a bomb is held.
    /// </summary>
    public float dropBombTimeLeft = 0;
    public bool canDropBomb = false;
    public float dropBombDelay = 0.15f;

    /// <summary>
    /// The x value scales the full offset from rat to player and the y value adds upward speed. For
    /// example, a player 2 units to the right with (3, 4) gives a velocity of (6, 4, 0).
    /// </summary>
    public Vector2 bombThrowVel;

    public bool debug = false;

    //-------------------InputMethods-----------------------

    public virtual void SetShieldDirection(float newDir)
    {
        shieldDirection = (int)Mathf.Sign(newDir);
    }

    /// <summary>
    /// No branch in Update handles DisableAI, so stage steering stops. The per-frame refresh and
    /// the bomb scan still run, and the bomb scan can move the rat into a bomb stage.
    /// </summary>
    public virtual void DisableAI_RatEnemt()
    {
        currentStage = RatAIStages.DisableAI;
    }

    /// <summary>
    /// Sets how long after first meeting the player the attack stays focused before AttackingPlayer
    /// may turn to a cat.
    /// </summary>
    public virtual void SetFocusOnPlayerDuration(float newDuration)
    {
        focusOnPlayerDuration = newDuration;
    }
	
	/// <summary>
	/// Finds the key and player first. It then fills components from the parent's hierarchy and
	/// gives default intervals to timers left at 0. The hold point is set only if a child named
	/// like "hold position" exists; otherwise HoldPosition has no target transform.
	/// </summary>
	public virtual void Start ()
    {
        startPos = transform.position;

        GetKey();

        if (getPlayerByTag == true)
        {
            GetPlayer();
        }

        if (autoFindComponents == true)
        {
            // GetComponentInChildren on the parent searches the parent and all its children, so
            // these parts may sit on sibling objects of this one.
            controller = (ControllerInput)transform.parent.GetComponentInChildren(typeof(ControllerInput));
            movementAI = (MovementAI)transform.parent.GetComponentInChildren(typeof(MovementAI));
            sideMovement = (SideMovement)transform.parent.GetComponentInChildren(typeof(SideMovement));
            jumpSwim = (JumpSwim)transform.parent.GetComponentInChildren(typeof(JumpSwim));
            ratRigidbody = (Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody));
            pickUpRB = (PickUpRigidbody)transform.parent.GetComponentInChildren(typeof(PickUpRigidbody));
            meleeAttack = (MeleeAttackSimple)transform.parent.GetComponentInChildren(typeof(MeleeAttackSimple));
            characterHurt = (Hurt)transform.parent.GetComponentInChildren(typeof(Hurt));
        }

        if (getCatTimer.every == 0)
        {
            getCatTimer.every = 2;
        }

        GetCats();

        if (getItemTimer.every == 0)
        {
            getItemTimer.every = 3;
        }

        GetHoldDefaultPos();

        if (buttonTimer.every == 0)
        {
            buttonTimer.every = 0.1f;
        }

        if (followRatOrPlayerTimer.every == 0)
        {
            followRatOrPlayerTimer.every = 2;
        }

        if (goBack.every == 0)
        {
            goBack.every = 3;
        }
	}

    public virtual void Update()
    {
        // All four timers are advanced before any of their current flags are read further down in
        // this frame.
        goBack.Update();

        buttonTimer.Update();

        getItemTimer.Update();

        getCatTimer.Update();      

        if (getCatTimer.current == true)
        {
            GetCats();
        }

        if (getItemTimer.current == true)
        {
            GetKey();
            if (useBombs == true)
            {
                GetBombs();
            }
        }

        if (player == null || playerHealth == null)
        {
            GetPlayer();
        }

        // Decays the AskForKey switch counter by 1 per second, independent of the stage.
        changeValue = Mathf.MoveTowards(changeValue, 0, Time.deltaTime);

        if (currentStage != previousStage)
        {
            changedStage = true;
        }
        else
        {
            changedStage = false;
        }

        if (key != null)
        {
            if(keyPickableRB == null)
            {
                keyPickableRB = (PickableRigidbody)key.GetComponentInChildren(typeof(PickableRigidbody));
            }
        }

        keyDistance = 0;

        // With no key, the distance is infinite, so every "within detectRange" test on the key
        // fails and every "beyond" test passes.
        if (key == null)
        {
            keyDistance = Mathf.Infinity;
        }
        else
        {
            keyDistance = Vector3.Distance(transform.position, key.position);
        }

        if (player != null)
        {
            playerDistance = Vector3.Distance(transform.position, player.position);
        }

        // Reset every frame, then true only when the held object's parent is the key transform,
        // before hasTheKey.Update runs.
        hasTheKey.current = false;
        if (pickUpRB != null)
        {
            if (pickUpRB.pickedObject != null)
            {
                if (pickUpRB.pickedObject.transform.parent != null)
                {
                    if (pickUpRB.pickedObject.transform.parent == key)
                    {
                        hasTheKey.current = true;
                    }
                }
            }
        }

        hasTheKey.Update();

        playerHasTheKey = false;
        if (keyPickableRB != null)
        {
            if (keyPickableRB.beingPicked.current == true)
            {
                if (keyPickableRB.pickingObject.transform.tag == playerTag)
                {
                    playerHasTheKey = true; 
                }
            }
        }

        // True when the key's picking object has a parent tagged ratTag, which AskForKey reads as
        // a rat carrying the key.
        otherRatHasKey = false;
        if (keyPickableRB != null)
        {
            if (keyPickableRB.beingPicked.current == true)
            {
                  if (keyPickableRB.pickingObject.transform.parent != null)
                  {
                    if (keyPickableRB.pickingObject.transform.parent.tag == ratTag)
                    {
                        otherRatHasKey = true; 
                    }
                  }
            }
        }

        if (player != null)
        {
            playerSide = Mathf.Sign(transform.position.x - player.position.x);
        }

        if (key != null)
        {
            keySide = (int)Mathf.Sign(transform.position.x - key.position.x);
        }

        // Requires escapeLocation to be non-empty and currentEscapeLocation to be in range; Escape
        // keeps the index wrapped.
        escapeLocationSide = (int)Mathf.Sign(transform.position.x - escapeLocation[currentEscapeLocation].position.x);

        // For example, a key picked at time 10 with keyPicked_StandDuration 0.5 keeps the rat
        // standing until time 10.5.
        if (hasTheKey.current == true)
        {
            if (Time.time >= hasTheKey.toggledTrueTime + keyPicked_StandDuration)
            {
               escapeHoldStill = false;
            }
            else
            {
                escapeHoldStill = true;
            }
        }
        else
        {
            escapeHoldStill = false;
        }

        float velocity = ratRigidbody.velocity.magnitude;

        // Scans in array order and takes the first bomb within detectRange whose PickableRigidbody
        // exists, is not held, and was not picked in the last bombPickAgainDelay seconds. A bomb
        // picked at time 20 with delay 6 qualifies only after time 26. This overrides any stage
        // except GettingBomb.
        closestBomb = null;
        if (currentStage != RatAIStages.GettingBomb)
        {
            if (useBombs == true)
            {
                if (bombs != null)
                {
                    for (int j = 0; j < bombs.Length; j++)
                    {
                        if (bombs[j] == null)
                        {
                            continue;
                        }

                        float distance = Vector3.Distance(transform.position, bombs[j].transform.position);

                        if (!(distance < detectRange))
                        {
                            continue;
                        }

                        if (bombs_PRB[j] != null)
                        {
                            if (bombs_PRB[j].beingPicked.current == false)
                            {
                                if (!(Time.time <= bombs_PRB[j].beingPicked.toggledTrueTime + bombPickAgainDelay))
                                {
                                    closestBomb = bombs[j];
                                    currentStage = RatAIStages.GettingBomb;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Holding an object whose parent is tagged bombTag forces PlacingBomb on this frame,
        // whatever stage came before.
        hasBomb = false;
        if (pickUpRB != null)
        {
            if (pickUpRB.pickedObject != null)
            {
                if (pickUpRB.pickedObject.transform.parent != null)
                {
                    if (pickUpRB.pickedObject.transform.parent.tag == bombTag)
                    {
                        hasBomb = true;
                        currentStage = RatAIStages.PlacingBomb;
                    }
                }
            }
        }


        // Chases the player inside detectRange and otherwise returns to the waiting point. Losing
        // the bomb or the player ends this stage.
        if (currentStage == RatAIStages.PlacingBomb)
        {
            if (player != null)
            {
                if (playerDistance < detectRange)
                {
                    movementAI.enableMovement = true;
                    movementAI.targetPosition = player.transform.position;
                }
                else
                {
                    movementAI.targetPosition = waitingPlayerPosition.position;
                }

                if (hasBomb == true)
                {
                    if (playerDistance < dropBombDist)
                    {
                        canDropBomb = true;
                    }
                }
                else
                {
                    currentStage = RatAIStages.WaitingPlayer;
                }
            }
            else
            {
                currentStage = RatAIStages.WaitingPlayer;
            }

            // The drop countdown only runs once canDropBomb is set. canDropBomb is cleared after
            // each throw, so every bomb waits until the player is within dropBombDist.
            if (canDropBomb == false)
            {
                dropBombTimeLeft = dropBombDelay;
            }
            else
            {
                // While the drop countdown runs, the rat stops and faces the player. With
                // dropBombDelay 0.15, the bomb leaves about 0.15 seconds after canDropBomb
                // latches.
                movementAI.targetPosition = transform.position;
                movementAI.sideMovement.currentSide = (int)playerSide;
                dropBombTimeLeft = Mathf.MoveTowards(dropBombTimeLeft, 0, Time.deltaTime);
            }

            if (dropBombTimeLeft == 0)
            {
                // The bomb's Rigidbody is taken from the held object before Drop. The throw
                // velocity is written to it after the release, and nextDropLightly is set on the
                // held object first.
                Rigidbody bombBody = pickUpRB.pickedObject.rb;

                pickUpRB.pickedObject.nextDropLightly = true;
                pickUpRB.Drop();

                if (player != null)
                {
                    Vector3 throwVel = ((player.position - transform.position) * bombThrowVel.x) + (Vector3.up * bombThrowVel.y);
                    bombBody.velocity = throwVel;
                }

                dropBombTimeLeft = dropBombDelay;
                canDropBomb = false;
            }
        }
        else if (currentStage == RatAIStages.GettingBomb)
        {
            if (closestBomb != null)
            {
                if (hasBomb == false)
                {
                    // closestBomb is cleared at the start of every Update and set only by the scan
                    // above, which runs only when the stage was not already GettingBomb.
                    float distance = Vector3.Distance(closestBomb.transform.position, transform.position);

                    movementAI.enableMovement = true;
                    movementAI.targetPosition = closestBomb.transform.position;
                    if (distance < pickUpDistance)
                    {
                        // Faces the bomb before pressing A. PressButton fires only on buttonTimer
                        // ticks, so the press repeats at that rate while the rat is in reach.
                        movementAI.sideMovement.currentSide = (int)Mathf.Sign(transform.position.x - closestBomb.transform.position.x);
                        PressButton(controller.inputButtonA);
                    }
                }
            }
            else
            {
                currentStage = RatAIStages.WaitingPlayer;
            }
        }
        else if (currentStage == RatAIStages.WaitingPlayer)
        {
            movementAI.target = null;
            movementAI.targetPosition = waitingPlayerPosition.position;

            movementAI.enableMovement = true;

            if (movementAI.onTarget.current == true)
            {
                if (velocity < stopVelocity)
                {
                    sideMovement.currentSide = guardSide;
                }
            }

            if (hasTheKey.current == false)
            {
                if (playerHealth != null)
                {
                    if (keyDistance > detectRange)
                    {
                        if (playerHealth.health > 0)
                        {
                            if (playerDistance < detectRange)
                            {
                                currentStage = RatAIStages.AttackingPlayer;
                            }
                        }
                    }
                }

                if (keyDistance < detectRange)
                {
                    if (stealKey == true)
                    {
                        currentStage = RatAIStages.RunWithKey;
                    }
                }
            }
            else
            {
                if (playerDistance < detectRange)
                {
                    if (stealKey == true)
                    {
                        currentStage = RatAIStages.RunWithKey;
                    }
                }                
            }
        }
        else if (currentStage == RatAIStages.AttackingPlayer)
        {
            // Only runs when the stage was changed between frames; it resets the attack countdown
            // to delayAttack.
            if (changedStage == true)
            {
                movementAI.target = null;
                movementAI.enableMovement = true;
                attackTimeLeft = delayAttack;
            }

            if (player != null)
            {               
                // For example, a player at x 0, a rat at x 3 and attackDistance 0.5 put the target
                // at x 0.5, on the rat's side.
                movementAI.targetPosition = player.position + new Vector3(playerSide * attackDistance, 0, 0);
            }

            if (movementAI.onTarget.current == true)
            {
                if (velocity < stopVelocity)
                {
                    sideMovement.currentSide = (int)playerSide;
                }
            }

            // The player counts as in front only when the rat faces the player, is within
            // playerAttackRange, and no attack is running. The first such moment is recorded once;
            // playerFirstDetected is not cleared anywhere in this class.
            playerInFront = false;
            if (playerSide == sideMovement.currentSide)
            {
                if (playerDistance < playerAttackRange)
                {
                    if (playerFirstDetected == false)
                    {
                        playerFirstDetected = true;
                        playerFirstDetectTime = Time.time;
                    }

                    if (meleeAttack.attacking.current == false)
                    {
                        playerInFront = true;
                    }
                }
            }

            if (playerInFront == true)
            {
                attackTimeLeft -= Time.deltaTime;
            }
            else
            {
                // When the player is not in front, the countdown refills toward delayAttack at 1
                // per second instead of jumping back.
                attackTimeLeft = Mathf.MoveTowards(attackTimeLeft, delayAttack, Time.deltaTime);
            }

            if (attackTimeLeft < 0)
            {
                attackTimeLeft = delayAttack;
                meleeAttack.performAttack = true;
            }

            if (characterHurt.hurt.toggledTrue == true)
            {
                receivedFirstHit = true;
            }

            // For example, with the player first in front at time 12 and focusOnPlayerDuration 3,
            // a cat inside detectRange can take over only after time 15.
            if (playerFirstDetected == true)
            {
                if (!(Time.time <= playerFirstDetectTime + focusOnPlayerDuration))
                {
                    GetClosestCat();

                    if (closestCat != null)
                    {
                        if (closestCatDistance < detectRange)
                        {
                            if (stealCats == true)
                            {
                                currentStage = RatAIStages.StealingCat;
                            }
                        }
                    }
                }
            }

            // The order sets priority: the key check below runs last, so a key nearby or carried
            // by another rat wins over going back to wait.
            if (playerDistance > playerEscapeRange || (playerHealth != null && !(playerHealth.health > 0)))
            {
                currentStage = currentStage = RatAIStages.WaitingPlayer;
            }

            if (stealKey == true)
            {
                if (otherRatHasKey == true || keyDistance < detectRange)
                {
                    currentStage = currentStage = RatAIStages.RunWithKey;
                }
            }
        }
        else if (currentStage == RatAIStages.StealingCat)
        {
            // Only runs when the stage was changed between frames.
            if (changedStage == true)
            {
                movementAI.target = null;
                movementAI.enableMovement = true;
            }

            // While a cat is carried, GetClosestCat is not called, so the target stays the carried
            // cat.
            if (hasTheCat.current == false)
            {
                GetClosestCat();
            }

            if (closestCat != null)
            {
                closestCatSide = Mathf.Sign(transform.position.x - closestCat.position.x);

               if (closestCatDistance > catEscapeRange)
               {
                   currentStage = RatAIStages.WaitingPlayer;
               }

                // True only while the pickup is active and the held object's parent is closestCat.
                // It is recomputed here before hasTheCat.Update below.
                hasTheCat.current = false;
                
                if (pickUpRB != null)
                {
                    if (pickUpRB.isPickingUp == true)
                    {
                        if (pickUpRB.pickedObject != null)
                        {
                            if (pickUpRB.pickedObject.transform.parent != null)
                            {
                                if (pickUpRB.pickedObject.transform.parent == closestCat)
                                {
                                    hasTheCat.current = true;
                                }
                            }
                        }
                    }
                }

                if (pickUpRB != null)
                {
                    if (pickUpRB.isPickingUp == true)
                    {
                        if (pickUpRB.pickedObject != null)
                        {
                            // Holding a cage-tagged object makes the rat turn away from the cat
                            // and press A. Jumping is blocked for half a second. Since Mathf.Sign
                            // never returns 0, the turned side always differs from closestCatSide.
                            if (pickUpRB.pickedObject.transform.tag == cageTag)
                            {
                                sideMovement.currentSide = (int)-closestCatSide;
                                jumpSwim.disableJumpUntil = Time.time + 0.5f;

                                if (sideMovement.currentSide != closestCatSide)
                                {
                                    PressButton(controller.inputButtonA);
                                }
                            }
                        }
                    }
                }

                if (hasTheCat.current == false)
                {
                    movementAI.targetPosition = closestCat.position;

                    // The rat presses A only when within pickUpDistance and already facing the
                    // cat. Otherwise it keeps walking to the cat's position.
                    if (closestCatDistance < pickUpDistance)
                    {
                        if (sideMovement.currentSide == closestCatSide)
                        {
                            PressButton(controller.inputButtonA);
                        }
                    }
                }
                else
                {
                   Escape();
                }
            }
            else
            {
                currentStage = RatAIStages.WaitingPlayer;
            }

            hasTheCat.Update();

            // After a cat is taken or any object is just picked up, movement, jumping and further
            // pickups pause for waitDuration.
            if (hasTheCat.toggledTrue == true || (pickUpRB != null && pickUpRB.justPickedUp == true))
            {
                sideMovement.disableMovementUntil = Time.time + waitDuration;
                jumpSwim.disableJumpUntil = Time.time + waitDuration;
                pickUpRB.disableUntil = Time.time + waitDuration;
            }
        }
        else if (currentStage == RatAIStages.RunWithKey)
        {
           // With waitTooLongDuration 3, the rat gives up and returns to WaitingPlayer after 3
           // seconds with the key or the player beyond detectRange. During that time, Escape keeps
           // it standing still.
           if (keyDistance <= detectRange && playerDistance <= detectRange)
           {
               waitTooLongTimeLeft = waitTooLongDuration;
           }
           else
           {
               waitTooLongTimeLeft -= Time.deltaTime;
               escapeHoldStill = true;
           }

           if (!(waitTooLongTimeLeft > 0))
           {
                currentStage = RatAIStages.WaitingPlayer;
                waitTooLongTimeLeft = waitTooLongDuration;
           }

            if (changedStage == true)
            {
                movementAI.target = null;
                movementAI.enableMovement = true;
            }

            if (hasTheKey.current == false)
            {
                if (key != null)
                {
                    if (keyPickableRB != null)
                    {
                        if (keyPickableRB.rb != null)
                        {
                            movementAI.targetPosition = keyPickableRB.rb.position + (keyPickableRB.rb.velocity * predictVelocityMultiplier);
                        }
                    }


                   // The countdown runs only while the key is within pickUpDistance and restarts
                   // when the rat moves out. With keyPickDelay 0, A is pressed on the first frame
                   // in reach.
                   if (!(keyDistance >= pickUpDistance))
                   {
                       keyPickDelayTimeLeft -= Time.deltaTime;
                       if (!(keyPickDelayTimeLeft >= 0))
                       {
                           PressButton(controller.inputButtonA);
                       }
                   }
                   else
                   {
                       keyPickDelayTimeLeft = keyPickDelay;
                   }

                    // When another rat carries the key, the rat switches to asking for it instead
                    // of chasing it.
                    if (otherRatHasKey == true)
                    {
                        if (stealKey == true)
                        {
                             currentStage = RatAIStages.AskForKey;
                        }
                    }
                }
                else
                {
                    currentStage = RatAIStages.WaitingPlayer;
                }
            }
            else
            {
                if (key != null)
                {
                   Escape();
                }
                else
                {
                    currentStage = RatAIStages.WaitingPlayer;
                }
            }
        }
        else if (currentStage == RatAIStages.AskForKey)
        {
            passedKey.Update();

            if (key != null)
            {
                if (otherRatHasKey)
                {
                    if (passedKey.current == false)
                    {
                        // The carrier is taken as the parent of the key's picking object, matching
                        // the otherRatHasKey test.
                        Transform ratPickingKey = keyPickableRB.pickingObject.transform.parent;
                        Vector3 ratPickingPos = ratPickingKey.position;

                        float ratDistance = Vector3.Distance(transform.position, ratPickingPos);
                        int ratSide = (int)Mathf.Sign(transform.position.x - ratPickingPos.x);

                        int playerSideOfRat = 0;

                        if (player != null)
                        {
                            playerSideOfRat = (int)Mathf.Sign(ratPickingPos.x - player.position.x);
                        }

                        followRatOrPlayerTimer.Update();

                        // The follow choice is reviewed only when followRatOrPlayerTimer fires. It
                        // follows the carrier if the player is beyond
                        // askFromCharacterOtherSideDist or the carrier is beyond
                        // followRatIfTooFarDist, and the player otherwise. followNoneUntil
                        // overrides this with standing still.
                        if (Time.time < followNoneUntil)
                        {
                            followRatOrPlayer = RatOrPlayer.None;
                        }
                        else
                        {
                            if (followRatOrPlayerTimer.current == true)
                            {
                                if (playerDistance > askFromCharacterOtherSideDist)
                                {
                                    followRatOrPlayer = RatOrPlayer.Rat;
                                }
                                else
                                {
                                    if (!(ratDistance > followRatIfTooFarDist))
                                    {
                                        followRatOrPlayer = RatOrPlayer.Player;
                                    }
                                    else
                                    {
                                        followRatOrPlayer = RatOrPlayer.Rat;
                                    }
                                }
                            }
                        }

                        if (previousFollowRatOrPlayer != followRatOrPlayer)
                        {
                            previousFollowRatOrPlayer = followRatOrPlayer;
                            changeValue += 1;
                        }

                        if (changeValue > maxChangeValue)
                        {
                            followNoneUntil = Time.time + followNoneDuration;
                            changeValue = 0;
                        }

                        if (followRatOrPlayer == RatOrPlayer.Rat)
                        {
                            movementAI.targetPosition = ratPickingPos + new Vector3(keyAskDistance * ratSide, 0, 0);
                        }
                        else if (followRatOrPlayer == RatOrPlayer.Player)
                        {
                            if (player != null)
                            {
                                // playerSideOfRat is the sign of the carrier's x minus the
                                // player's x. Subtracting it places the target on the player's far
                                // side from the carrier.
                                movementAI.targetPosition = player.position + new Vector3(keyAskDistance * -playerSideOfRat, 0, 0);
                            }
                        }
                        else if (followRatOrPlayer == RatOrPlayer.None)
                        {
                            movementAI.targetPosition = transform.position;                          
                            movementAI.sideMovement.currentSide = (int)this.playerSide;  
                        }

                        // Since && binds tighter than ||, either group triggers. The first needs:
                        // player and escape point on different sides of this rat; this rat and the
                        // player on opposite sides of the carrier; and the carrier's distance
                        // between the min and max range. The second needs: the player between this
                        // rat and the carrier, the carrier's x scale sign pointing away from this
                        // rat, and the carrier nearer than maxThrowDistance.
                        if (this.playerSide != this.escapeLocationSide && (-ratSide) != playerSideOfRat && ratDistance > minKeyDistanceRange && ratDistance < maxKeyDistanceRange || playerSideOfRat != this.playerSide && ((-ratSide) == Mathf.Sign(ratPickingKey.localScale.x) && ratDistance < maxThrowDistance))
                        {
                            keyPickableRB.pickingObject.Drop();

                            if (passKeySound != null)
                            {
                                passKeySound.pitch = Random.Range(0.8f, 1.2f);
                                passKeySound.Play();
                            }

                            // ratSide points from the carrier toward this rat, so the key flies
                            // toward it. For example, distance 3 with keyThrowVelocity (10, 20)
                            // gives (30, 60, 0), clamped with max 10 to (10, 10, 0).
                            Vector3 velTo = new Vector3(ratDistance * keyThrowVelocity.x * ratSide, ratDistance * keyThrowVelocity.y, 0);

                            velTo.x = Mathf.Clamp(velTo.x, -maxKeyThrowVelocity, maxKeyThrowVelocity);
                            velTo.y = Mathf.Clamp(velTo.y, -maxKeyThrowVelocity, maxKeyThrowVelocity);
                            velTo.z = Mathf.Clamp(velTo.z, -maxKeyThrowVelocity, maxKeyThrowVelocity);

                            // The key must have a ForceVelocityDuration component. It keeps this
                            // velocity applied for keyThrowForceDuration seconds.
                            ForceVelocityDuration forceRat = (ForceVelocityDuration)key.GetComponent(typeof(ForceVelocityDuration));

                            forceRat.forceUntil = Time.time + keyThrowForceDuration;

                            forceRat.velocity = velTo;

                            // Marks the carrier, not this rat, so the rat that just lost the key
                            // waits waitDurationAfterPassingKey before it can force a throw
                            // itself.
                            RatEnemy pickingRat = (RatEnemy)ratPickingKey.GetComponentInChildren(typeof(RatEnemy));
                            pickingRat.passedKey.current = true;                          
                        }
                    }
                    else
                    {
                        if (!(Time.time <= passedKey.toggledTrueTime + waitDurationAfterPassingKey))
                        {
                             passedKey.current = false;
                        }
                    }
                }
                else if (passedKey.current)
                {
                    if (!(Time.time <= passedKey.toggledTrueTime + waitDurationAfterPassingKey))
                    {
                        passedKey.current = false;
                    }
                }
                else 
                {
                    currentStage = RatAIStages.WaitingPlayer;
                }
            }
            else 
            {
                currentStage = RatAIStages.WaitingPlayer;
            }
        }
        else if (currentStage == RatAIStages.HoldPosition)
        {
            // Follows the hold child transform. The branch below moves that child, so steering
            // follows every adjustment.
            movementAI.target = null;
            movementAI.target = holdPositionLocation;

            movementAI.enableMovement = true;

            if (player != null)
            {
                if (playerDistance < jumpWithPlayerDist)
                {
                    if (playerIsGrounded != null)
                    {
                        if (playerIsGrounded.isGrounded == false)
                        {
                            PressButton(controller.inputButtonB);
                        }
                    }
                }

                // For example, with shieldDirection -1, the rat at x 10 and allowPastDist 0.5, the
                // check triggers when the player's x is below 9.5. The hold point then moves to
                // the player's x minus adjustHoldPosDistance.
                if (shieldDirection == -1 && player.position.x < transform.position.x - allowPastDist || shieldDirection == 1 && !(player.position.x <= transform.position.x + allowPastDist))
                {
                   holdPositionLocation.position = player.position + (Vector3.right * shieldDirection * adjustHoldPosDistance);
                }
                else
                {
                    // With the player close but not past, the rat faces the player, pauses
                    // MovementAI for 0.1 seconds and pushes goBack's next firing out by a full
                    // interval.
                    if (playerDistance < forceFacePlayerDistance)
                    {
                        sideMovement.currentSide = (int)playerSide;
                        movementAI.disableUntil = Time.time + 0.1f;
                        goBack.next = Time.time + goBack.every;
                    }
                    else
                    {
                        if (movementAI.onTarget.current == true)
                        {
                            sideMovement.currentSide = shieldDirection;
                        }
                    }
                }             

                // The rat attacks only when the player is within attackRange, the rat moves slower
                // than minAttackVelocity, and the player is grounded.
                if (playerDistance < attackRange && velocity < minAttackVelocity)
                {
                    if (playerIsGrounded != null)
                    {
                        if (playerIsGrounded.isGrounded == true)
                        {
                           PressButton(controller.inputButtonA);
                        }
                    }
                }
            }

            // For example, startPos.x 20 and holdRange 4 keep the hold point's x between 16 and
            // 24.
            holdPositionLocation.position = new Vector3(Mathf.Clamp(holdPositionLocation.position.x, startPos.x - holdRange, startPos.x + holdRange), holdPositionLocation.position.y, holdPositionLocation.position.z);

            // When no player is within attackRange, each goBack firing returns the hold point to
            // its default position.
            if (player == null || (player != null && playerDistance > attackRange))
            {
               if (goBack.current)
               {
                   holdPositionLocation.position = holdPositionDefaultLocation;
               }
            }
        }

        // Written last, so the next frame's changedStage ignores stage changes made inside this
        // Update.
        previousStage = currentStage;
	}

    /// <summary>
    /// Picks the key nearest in 3D distance among objects tagged keyTag. On a tie, the earlier one
    /// in the returned array is kept. With no match, key and passKeySound keep their previous
    /// values.
    /// </summary>
    public virtual void GetKey()
    {
        GameObject[] allKeys = GameObject.FindGameObjectsWithTag(keyTag);

        GameObject chosenKey = null;
        float chosenKey_Dist = 0;

        for (int i = 0; i < allKeys.Length; i++)
        {
            if (chosenKey == null)
            {
                chosenKey = allKeys[i];
                chosenKey_Dist = Vector3.Distance(transform.position, chosenKey.transform.position);
            }
            else
            {
                float dist = Vector3.Distance(allKeys[i].transform.position, transform.position);

                if (!(dist >= chosenKey_Dist))
                {
                    chosenKey = allKeys[i];
                    chosenKey_Dist = dist;
                }
            }
        }

        if (chosenKey != null)
        {
            key = chosenKey.transform;
            passKeySound = key.GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Rebuilds the three parallel arrays at the same length, so an index in bombs matches its fuse
    /// and PickableRigidbody.
    /// </summary>
    public virtual void GetBombs()
    {
        bombs = GameObject.FindGameObjectsWithTag(bombTag);

        bombsFuses = new Fuse[bombs.Length];
        bombs_PRB = new PickableRigidbody[bombs.Length];

        for (int i = 0; i < bombs.Length; i++)
        {
            bombsFuses[i] = bombs[i].GetComponentInChildren<Fuse>();
            bombs_PRB[i] = bombs[i].GetComponentInChildren<PickableRigidbody>();
        }
    }

    /// <summary>
    /// Replaces the list whole on each getCatTimer tick. Cats destroyed since then compare as null
    /// and are skipped by GetClosestCat.
    /// </summary>
    public virtual void GetCats()
    {
        GameObject[] catObjects = GameObject.FindGameObjectsWithTag(catTag);

        allCats = new Transform[catObjects.Length];
        for (int i = 0; i < catObjects.Length; i++)
        {
            allCats[i] = catObjects[i].transform;
        }
    }

    /// <summary>
    /// Takes the first direct child whose lowercased name contains "hold position". If none
    /// matches, both hold fields are left unchanged.
    /// </summary>
    public virtual void GetHoldDefaultPos()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            if (child.name.ToLower().Contains("hold position"))
            {
                holdPositionDefaultLocation = child.position;
                holdPositionLocation = child;
                break;
            }
        }
    }

    /// <summary>
    /// Uses the first object found with playerTag. When none exists, the player fields keep their
    /// previous values, and Update retries while they are null.
    /// </summary>
    public virtual void GetPlayer()
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag(playerTag);

        if (playerObject != null)
        {
            player = playerObject.transform;

            playerHealth = (Health)playerObject.GetComponentInChildren(typeof(Health));
            playerJumpSwim = (JumpSwim)playerObject.GetComponentInChildren(typeof(JumpSwim));
            playerIsGrounded = (p)playerObject.GetComponentInChildren(typeof(p));
        }
    }

    /// <summary>
    /// Keeps the current cat unless it moves beyond maxVerticalDistance, then takes any cat that is
    /// strictly nearer. Distance is horizontal only. For example, a current cat 3 units away is
    /// kept over another at 3, and replaced by one at 2.5.
    /// </summary>
    public virtual void GetClosestCat()
    {
        if (closestCat != null)
        {
            float yHeightDifference = Mathf.Abs(transform.position.y - closestCat.position.y);
            if (yHeightDifference > maxVerticalDistance)
            {
                closestCat = null;
            }
            else
            {
                closestCatDistance = Mathf.Abs(transform.position.x - closestCat.position.x);
            }
        }

        if (closestCat == null)
        {
            closestCatDistance = Mathf.Infinity;
        }

        for (int i = 0; i < allCats.Length; i++)
        {
            if (allCats[i] == null)
            {
                continue;
            }

            float yHeightDifference = Mathf.Abs(transform.position.y - allCats[i].position.y);

            if (yHeightDifference > maxVerticalDistance)
            {
                continue;
            }

            float xHeightDifference = Mathf.Abs(transform.position.x - allCats[i].position.x);

            if (closestCat == null)
            {
                closestCat = allCats[i];
                closestCatDistance = xHeightDifference;
            }
            else
            {
                if (!(xHeightDifference >= closestCatDistance))
                {
                   closestCat = allCats[i];
                   closestCatDistance = xHeightDifference;
                }
            }
        }
    }

    /// <summary>
    /// Runs for the current escape point when the player is on the other side or within
    /// forceFleeDistance, and otherwise stands. escapeHoldStill overrides both.
    /// </summary>
    public virtual void Escape()
    {
        if (playerSide != escapeLocationSide || playerDistance < forceFleeDistance)
        {
            movementAI.targetPosition = escapeLocation[currentEscapeLocation].position;
        }
        else
        {
            movementAI.targetPosition = transform.position;
        }

        if (escapeHoldStill == true)
        {
            movementAI.targetPosition = transform.position;
        }

        // The rat moves to the next escape point on arrival, or after staying on target longer
        // than tooLongOnTargetDuration. Each advance pauses movement and jumping for waitDuration.
        if (movementAI.onTarget.toggledTrue || (movementAI.onTarget.current == true && !(Time.time <= movementAI.onTarget.toggledTrueTime + tooLongOnTargetDuration)))
        {
            sideMovement.disableMovementUntil = Time.time + waitDuration;
            jumpSwim.disableJumpUntil = Time.time + waitDuration;

            currentEscapeLocation++;
        }

        if (currentEscapeLocation >= escapeLocation.Length)
        {
            currentEscapeLocation = 0;
        }
    }

    public virtual void PressButton(Button button)
    {
        // Presses register only while buttonTimer is current, so calls made every frame turn into
        // presses at the timer's rate.
        if (buttonTimer.current == true)
        {
            button.pressed = true;
            button.down = true;
            button.lastDownTime = Time.time;
        }
    }

    /// <summary>
    /// Switches to HoldPosition; the branch needs a hold child found in Start.
    /// </summary>
    public virtual void Guard()
    {
        currentStage = RatAIStages.HoldPosition;
    }
			
    public virtual void ChangeRange(float newRange)
    {
        detectRange = newRange;
    }

    public virtual void ChangeDropBombDist(float newDist)
    {
        dropBombDist = newDist;
    }
}
