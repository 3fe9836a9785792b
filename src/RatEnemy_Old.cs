/*
 * Drives a rat enemy's AI as a stage machine run from Update, moving it through a MovementAI
 * target and pressing the shared ControllerInput button A to use PickUpRigidbody. It waits at a
 * post until a living player comes within detect range, then closes in and times melee attacks.
 * Once it has focused on the player long enough, it switches to stealing the nearest cat on a
 * similar height and carries it around a loop of escape points. Start must run first, because
 * every stage uses the sibling components it gathers and the cat list built by GetCats.
 */
using System;
using UnityEngine;

/// <summary>
/// Sibling components are found under the parent transform, so this behaviour expects to sit in a
/// child of the rat's root object.
/// </summary>
[Serializable]
public class RatEnemy_Old : MonoBehaviour
{
    public bool getPlayerByTag = true;
    public string playerTag = "Player";
    public Transform player;
    public Health playerHealth;
    /// <summary>
    /// Switch stages by writing currentStage; Update compares it with previousStage to run each
    /// stage's one-time setup.
    /// </summary>
    public RatLVL1Enemy_Stages currentStage;
    public RatLVL1Enemy_Stages previousStage;
    public bool changedStage;
    public bool autoFindComponents = true;
    public ControllerInput controller;
    public MovementAI movementAI;
    public SideMovement sideMovement;
    public JumpSwim jumpSwim;
    public Rigidbody ratRigidbody;
    public PickUpRigidbody pickUpRB;
    public MeleeAttackSimple meleeAttack;
    public Hurt characterHurt;
    public float maxVerticalDistance = 3f;
    public Transform waitingPlayerPosition;
    public float playerDetectRange;
    public float playerAttackRange = 5f;
    public float stopVelocity = 0.1f;
    public float delayAttack;
    /// <summary>
    /// Countdown in seconds to the next melee attack; it is reset to delayAttack on entering
    /// AttackingPlayer and after each attack.
    /// </summary>
    public float attackTimeLeft;
    public bool playerInFront;
    public float playerDistance;
    public float playerSide;
    public float attackDistance;
    public float playerEscapeRange = 6f;
    public bool playerFirstDetected;
    public float playerFirstDetectTime;
    public float focusOnPlayerDuration = 3f;
    public float catDetectRange = 4f;
    public bool receivedFirstHit;
    public Transform[] allCats;
    public string catTag = "Cat";
    public Transform closestCat;
    public float closestCatDistance;
    public float closestCatSide;
    public float catEscapeRange = 6f;
    public float pickUpDistance = 1f;
    public ToggleBoolean hasTheCat;
    public Transform[] escapeLocation;
    /// <summary>
    /// Index into escapeLocation, advanced each time an escape point is reached and wrapped back to
    /// 0.
    /// </summary>
    public int currentEscapeLocation;
    public float waitDuration = 0.5f;
    public string cageTag = "Cage";

    /// <summary>
    /// Takes a snapshot of tagged cats; cats spawned later are not seen until this runs again, and
    /// destroyed ones become null entries that GetClosestCat skips.
    /// </summary>
    public virtual void GetCats()
    {
        GameObject[] allCatsGObjects = GameObject.FindGameObjectsWithTag(catTag);
        allCats = new Transform[allCatsGObjects.Length];
        for (var i = 0; i < allCatsGObjects.Length; i++)
        {
            allCats[i] = allCatsGObjects[i].transform;
        }
    }

    public virtual void Start()
    {
        if (getPlayerByTag)
        {
            GetPlayer();
        }

        if (autoFindComponents)
        {
            // Each lookup searches the parent's whole hierarchy and keeps the first match, so only
            // one of each component type is expected under it.
            controller = (ControllerInput)transform.parent.GetComponentInChildren(typeof(ControllerInput));
            movementAI = (MovementAI)transform.parent.GetComponentInChildren(typeof(MovementAI));
            sideMovement = (SideMovement)transform.parent.GetComponentInChildren(typeof(SideMovement));
            jumpSwim = (JumpSwim)transform.parent.GetComponentInChildren(typeof(JumpSwim));
            ratRigidbody = (Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody));
            pickUpRB = (PickUpRigidbody)transform.parent.GetComponentInChildren(typeof(PickUpRigidbody));
            meleeAttack = (MeleeAttackSimple)transform.parent.GetComponentInChildren(typeof(MeleeAttackSimple));
            characterHurt = (Hurt)transform.parent.GetComponentInChildren(typeof(Hurt));
        }

        GetCats();

    }

    public virtual void GetPlayer()
    {
        GameObject playerGameObj = GameObject.FindGameObjectWithTag(playerTag);

        if (playerGameObj != null)
        {
            player = playerGameObj.transform;
            playerHealth = (Health)playerGameObj.GetComponentInChildren(typeof(Health));
        }
    }

    public virtual void Update()
    {
        // Retried every frame while either reference is missing, so a player that spawns late is
        // still picked up.
        if (player == null || playerHealth == null)
        {
            GetPlayer();
        }

        // changedStage is true only on the first frame after a stage switch, because previousStage
        // is synced as soon as the switch is seen.
        if (currentStage != previousStage)
        {
            changedStage = true;
            previousStage = currentStage;
        }
        else
        {
            changedStage = false;
        }

        switch (currentStage)
        {
            case RatLVL1Enemy_Stages.WaitingPlayer:

                movementAI.target = null;
                movementAI.targetPosition = waitingPlayerPosition.position;
                movementAI.enableMovement = true;

                if (movementAI.onTarget.current)
                {
                    // Once parked at the waiting spot and nearly still, a positive side is flipped
                    // to -1; a side already at or below zero is left unchanged.
                    if (ratRigidbody.velocity.magnitude < stopVelocity && sideMovement.currentSide > 0)
                    {
                        sideMovement.currentSide = -1;
                    }
                }

                // Only a living player inside playerDetectRange starts an attack, measured as 3D
                // distance.
                if (playerHealth != null && player != null && playerHealth.health > 0)
                {
                    if (Vector3.Distance(transform.position, player.position) < playerDetectRange)
                    {
                        currentStage = RatLVL1Enemy_Stages.AttackingPlayer;
                    }
                }

                break;

            case RatLVL1Enemy_Stages.AttackingPlayer:

                if (changedStage)
                {
                    movementAI.target = null;
                    movementAI.enableMovement = true;
                    // The attack countdown starts full, so the first strike comes delayAttack
                    // seconds after the player is in front.
                    attackTimeLeft = delayAttack;
                }

                if (player != null)
                {
                    playerDistance = Vector3.Distance(transform.position, player.position);
                    // Mathf.Sign gives 1 for zero, so the side is always ±1. Example: rat x=10,
                    // player x=4, attackDistance=1.5 gives side 1 and a target at x=5.5, on the
                    // rat's current side of the player.
                    playerSide = Mathf.Sign(transform.position.x - player.position.x);
                    movementAI.targetPosition = player.position + new Vector3(playerSide * attackDistance, 0, 0);
                }

                if (movementAI.onTarget.current)
                {
                    if (ratRigidbody.velocity.magnitude < stopVelocity)
                    {
                        sideMovement.currentSide = (int)playerSide;
                    }
                }

                playerInFront = false;

                // An attack only builds up when currentSide equals the player's side and the
                // player is inside playerAttackRange; a swing in progress pauses the countdown.
                if (playerSide == sideMovement.currentSide && playerDistance < playerAttackRange)
                {
                    if (!playerFirstDetected)
                    {
                        playerFirstDetected = true;
                        playerFirstDetectTime = Time.time;
                    }
                    if (!meleeAttack.attacking.current)
                    {
                        playerInFront = true;
                    }
                }

                if (playerInFront)
                {
                    attackTimeLeft -= Time.deltaTime;
                }
                else
                {
                    // Away from the player the countdown refills at one second per second.
                    // Example: delayAttack=1, after 0.6 s in front it is 0.4; 0.3 s away brings it
                    // to 0.7.
                    attackTimeLeft = Mathf.MoveTowards(attackTimeLeft, delayAttack, Time.deltaTime);
                }

                if (attackTimeLeft < 0)
                {
                    // Refilled before the attack is requested, so a new swing needs a full
                    // delayAttack again.
                    attackTimeLeft = delayAttack;
                    meleeAttack.performAttack = true;
                }

                if (characterHurt.hurt.toggledTrue)
                {
                    receivedFirstHit = true;
                }

                // playerFirstDetected is set once and not cleared in this class, so after
                // focusOnPlayerDuration the rat checks for a close cat every frame it stays in
                // this stage.
                if (playerFirstDetected && Time.time > playerFirstDetectTime + focusOnPlayerDuration)
                {
                    GetClosestCat();

                    if (closestCat != null)
                    {
                        if (closestCatDistance < catDetectRange)
                        {
                            currentStage = RatLVL1Enemy_Stages.StealingCat;
                        }
                    }
                }

                // Gives up when the player gets beyond playerEscapeRange or dies; this check comes
                // last, so it overrides a switch to StealingCat made in the same frame.
                if (playerHealth != null && (playerDistance > playerEscapeRange || playerHealth.health <= 0))
                {
                    currentStage = RatLVL1Enemy_Stages.WaitingPlayer;
                }

                break;

            case RatLVL1Enemy_Stages.StealingCat:

                if (changedStage)
                {
                    movementAI.target = null;
                    movementAI.enableMovement = true;
                }

                // While it holds a cat it keeps that target instead of looking for a nearer one.
                if (!hasTheCat.current)
                {
                    GetClosestCat();
                }

                if (closestCat != null)
                {
                    closestCatSide = Mathf.Sign(transform.position.x - closestCat.position.x);

                    // The stage switches back, but the rest of this branch still runs for the
                    // current frame.
                    if (closestCatDistance > catEscapeRange)
                    {
                        currentStage = RatLVL1Enemy_Stages.WaitingPlayer;
                    }

                    // Holding is worked out again each frame: it counts only while the picked
                    // object is parented directly to the chosen cat's transform.
                    hasTheCat.current = false;

                    if (pickUpRB.isPickingUp && pickUpRB.pickedObject != null && pickUpRB.pickedObject.transform.parent != null && pickUpRB.pickedObject.transform.parent == closestCat)
                    {
                        hasTheCat.current = true;
                    }

                    // When the picked object is the cage, the rat turns away from the cat, blocks
                    // jumping for 0.5 s and pulses button A on for 0.2 s of every 0.4 s. Example:
                    // Time.time=10.1 gives 10.1 % 0.4 = 0.1, so the button is pressed.
                    if (pickUpRB.isPickingUp && pickUpRB.pickedObject != null && pickUpRB.pickedObject.transform.tag == cageTag)
                    {
                        sideMovement.currentSide = (int)-closestCatSide;
                        jumpSwim.disableJumpUntil = Time.time + 0.5f;

                        if (sideMovement.currentSide != closestCatSide)
                        {
                            if (Time.time % 0.4f < 0.2f)
                            {
                                controller.inputButtonA.pressed = true;
                            }
                            else
                            {
                                controller.inputButtonA.pressed = false;
                            }
                        }
                    }

                    if (!hasTheCat.current)
                    {
                        movementAI.targetPosition = closestCat.position;

                        // Presses button A during the first half of every second once within
                        // pickUpDistance and on the cat's side, so repeated tries happen while it
                        // stands there.
                        if (closestCatDistance < pickUpDistance && sideMovement.currentSide == closestCatSide)
                        {
                            if (Time.time % 1f < 0.5f)
                            {
                                controller.inputButtonA.pressed = true;
                                Debug.DrawRay(transform.position, Vector3.up * 5f, Color.green);
                            }
                            else
                            {
                                controller.inputButtonA.pressed = false;
                            }
                        }
                    }
                    else
                    {
                        // Carrying a cat, the rat cycles through escapeLocation, which must hold
                        // at least one point.
                        movementAI.targetPosition = escapeLocation[currentEscapeLocation].position;

                        // On each arrival at a point, movement and jumping pause for waitDuration
                        // before it heads to the next one.
                        if (movementAI.onTarget.toggledTrue)
                        {
                            sideMovement.disableMovementUntil = Time.time + waitDuration;
                            jumpSwim.disableJumpUntil = Time.time + waitDuration;
                            currentEscapeLocation++;

                            if (currentEscapeLocation >= escapeLocation.Length)
                            {
                                currentEscapeLocation = 0;
                            }
                        }

                    }

                }
                else
                {
                    currentStage = RatLVL1Enemy_Stages.WaitingPlayer;
                }

                // The flag is updated after current has been set this frame, so toggledTrue below
                // reflects this frame's pickup.
                hasTheCat.Update();

                // Picking something up pauses movement, jumping and further pickups for
                // waitDuration.
                if (hasTheCat.toggledTrue || pickUpRB.justPickedUp)
                {
                    sideMovement.disableMovementUntil = Time.time + waitDuration;
                    jumpSwim.disableJumpUntil = Time.time + waitDuration;
                    pickUpRB.disableUntil = Time.time + waitDuration;
                }

                break;

            case RatLVL1Enemy_Stages.DisableAI:

                break;
        }
    }

    /// <summary>
    /// Chooses a cat by horizontal distance only, among cats within maxVerticalDistance in height.
    /// The current choice is kept unless a strictly nearer one is found, or dropped if it moves too
    /// far vertically. Example: rat at (0,0), cats at (3,1) and (-2,5), max 3: the second is
    /// skipped and the first is chosen at distance 3.
    /// </summary>
    public virtual void GetClosestCat()
    {
        if (closestCat != null)
        {
            if (Mathf.Abs(transform.position.y - closestCat.position.y) > maxVerticalDistance)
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
            // With no current cat the distance starts at infinity, so the first valid cat in the
            // loop always wins.
            closestCatDistance = Mathf.Infinity;
        }

        for (int i = 0; i < allCats.Length; i++)
        {
            if (allCats[i] == null)
            {
                continue;
            }

            if (Mathf.Abs(transform.position.y - allCats[i].position.y) > maxVerticalDistance)
            {
                continue;
            }

            float distance = Mathf.Abs(transform.position.x - allCats[i].position.x);

            if (closestCat == null)
            {
                closestCat = allCats[i];
                closestCatDistance = distance;
            }
            else
            {
                if (distance < closestCatDistance)
                {
                    closestCat = allCats[i];
                    closestCatDistance = distance;
                }
            }
        }
    }
}
