/*
 * Applies every ForceMovementBounds rule to its agents once per frame. For each rule, it first
 * shifts the rule's bounds and targets by this object's position when centerBounds is set, then
 * refreshes the player and the agent list. Each agent standing in the rule's zones while the
 * player conditions hold gets a target, has WaitForProspero suppressed, shows a thought balloon,
 * and gets jump and movement overrides. Priorities stored on each MovementAI stop lower-priority
 * rules from overriding higher ones. The shift is undone at the end of the same iteration, so the
 * serialized values stay local.
 */
using System;

using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ForceMovementBoundsAI : MonoBehaviour
{
    public ForceMovementBounds[] forceMovementBounds;

    public bool debug;

    public string playerTag;

    /// <summary>
    /// These hold scratch copies of one rule's original centres. ReCenterBounds fills them and
    /// RestoreBounds reads them back within the same loop iteration, so one set serves all rules.
    /// </summary>
    [Header("Recenter values"), Space(30f)] public Vector3 bCenter;
    public Vector3[] moreBCenter;
    public Vector3 pBCenter;
    public Vector3[] morePBCenter;
    public Vector3[] dJBCenter;
    public Vector3[] fJBCenter;
    public Vector3 tPos;
    public Vector3[] sTPos;


    public ForceMovementBoundsAI()
    {
        // Default tag used to find the player for rules that have none assigned.
        playerTag = "Player";
    }


    public virtual void Start()
    {
    }


    public virtual void Update()
    {
        for (int i = 0; i < forceMovementBounds.Length; i++)
        {
            if (forceMovementBounds[i] == null)
            {
                continue;
            }

            // Every path through this iteration must reach RestoreBounds below. A continue or
            // return added in between would leave the offsets applied, and the next frame would
            // add the position again.
            ReCenterBounds(forceMovementBounds[i]);


            // Update player if needed
            if (forceMovementBounds[i].player == null)
            {
                GameObject playerObj = GameObject.FindGameObjectWithTag(playerTag);
                if (playerObj != null)
                    forceMovementBounds[i].player = playerObj.transform;
            }


            if (forceMovementBounds[i].searchTag == string.Empty)
                Debug.Log(gameObject.name + " Force Movement Bounds AI script has no search tag.");


            forceMovementBounds[i].searchTimer.Update();
            // The agent search runs only when the timer fires and a tag is set. A zero interval is
            // replaced by two seconds only after that first firing.
            if (forceMovementBounds[i].searchTimer.current && forceMovementBounds[i].searchTag != string.Empty)
            {
                if (forceMovementBounds[i].searchTimer.every == 0) forceMovementBounds[i].searchTimer.every = 2;

                forceMovementBounds[i].SearchAI();
            }



            if (forceMovementBounds[i].player != null && forceMovementBounds[i].movementAI != null)
                for (int j = 0; j < forceMovementBounds[i].movementAI.Length; j++)
                {
                    if (forceMovementBounds[i].movementAI[j] == null)
                        continue;


                    // only allow if no higher prio have tried
                    if (forceMovementBounds[i].priority >= forceMovementBounds[i].movementAI[j].forceMovementAI_CurrentPriority)
                        forceMovementBounds[i].movementAI[j].forceMovementAI_CurrentPriority = forceMovementBounds[i].priority;
                    else
                        continue;

                    // The first agent goes to targetPos and agent j goes to secondaryTPos[j-1]
                    // while that entry exists. With two secondary points, agents 1 and 2 take them
                    // and agent 3 falls back to targetPos.
                    Vector3 targetPointA = forceMovementBounds[i].targetPos;
                    if (!ReferenceEquals(forceMovementBounds[i].secondaryTPos, null) && j > 0 &&
                        j <= forceMovementBounds[i].secondaryTPos.Length)
                        targetPointA = forceMovementBounds[i].secondaryTPos[j - 1];


                    bool moreBounds = false;
                    for (int k = 0; k < forceMovementBounds[i].moreBounds.Length; k++)
                        if (forceMovementBounds[i].moreBounds[k].Contains(forceMovementBounds[i].movementAI[j].transform.position))
                        {
                            moreBounds = true;
                            break;
                        }

                    // An unstepped trigger cancels only the extra zones; the main bounds below
                    // still count.
                    if (forceMovementBounds[i].requireTrigger != null)
                        if (!forceMovementBounds[i].requireTrigger.stepped.current)
                            moreBounds = false;

                    if (moreBounds || forceMovementBounds[i].bounds.Contains(forceMovementBounds[i].movementAI[j].transform.position))
                    {
                        bool playerPos = false;
                        bool playerDist = false;

                        if (forceMovementBounds[i].player != null)
                        {
                            for (int k = 0; k < forceMovementBounds[i].morePlayerBounds.Length; k++)
                                if (forceMovementBounds[i].morePlayerBounds[k].Contains(forceMovementBounds[i].player.position))
                                {
                                    playerPos = true;
                                    break;
                                }

                            if (forceMovementBounds[i].playerBounds.Contains(forceMovementBounds[i].player.position))
                                playerPos = true;


                            // playerDist stays false when no distance is required, but the check
                            // below then ignores it.
                            if (forceMovementBounds[i].requirePlayerDist)
                            {
                                float distance = Vector3.Distance(forceMovementBounds[i].movementAI[j].transform.position, forceMovementBounds[i].player.position);
                                if (distance < forceMovementBounds[i].playerDist)
                                    playerDist = true;
                            }
                        }

                        // Each player condition passes automatically when its require flag is off.
                        if (!forceMovementBounds[i].requirePlayerPos || playerPos)
                            if (!forceMovementBounds[i].requirePlayerDist || playerDist)
                            {
                                if (forceMovementBounds[i].movementAI[j] != null)
                                {
                                    // These half-second deadlines are renewed on every qualifying
                                    // frame, so the agent returns to its own behaviour about 0.5 s
                                    // after it stops qualifying.
                                    forceMovementBounds[i].movementAI[j].preciseUntil = Time.time + 0.5f;

                                    forceMovementBounds[i].movementAI[j].targetPosition = targetPointA;

                                    if (forceMovementBounds[i].wForProsperoAI[j] != null)
                                        forceMovementBounds[i].wForProsperoAI[j].disableUntil = Time.time + 0.5f;


                                    // With baloonDuration 0, the balloon is requested on every
                                    // qualifying frame. Otherwise baloonTimeLeft counts down by
                                    // frame time: a duration of 2 allows about two seconds of
                                    // balloon, then stops until the else branch below refills it.
                                    // Starting from a serialized 0, no balloon shows before that
                                    // refill.
                                    if (forceMovementBounds[i].baloonDuration == 0 ||
                                        forceMovementBounds[i].baloonTimeLeft > 0)
                                    {
                                        forceMovementBounds[i].baloonTimeLeft =
                                            forceMovementBounds[i].baloonTimeLeft - Time.deltaTime;

                                        forceMovementBounds[i].movementAI[j].ShowThoughtBaloon();
                                        // The lightbulb texture is applied only on the frame the
                                        // balloon turns on.
                                        if (forceMovementBounds[i].movementAI[j].baloonThought_Show.toggledTrue
                                            && forceMovementBounds[i].movementAI[j].baloonThought_IconRend != null)
                                            forceMovementBounds[i].movementAI[j].baloonThought_IconRend.material.mainTexture =
                                                forceMovementBounds[i].movementAI[j].baloonThought_LightbulbTexture;
                                    }
                                }


                                // checks for if we should Not jump
                                for (int k = 0; k < forceMovementBounds[i].dontJumpBounds.Length; k++)
                                    if (forceMovementBounds[i].dontJumpBounds[k].Contains(forceMovementBounds[i].movementAI[j].transform.position))
                                    {
                                        forceMovementBounds[i].movementAI[j].disableJumpUntil = Time.time + 0.3f;
                                        break;
                                    }


                                // checks for if we should jump
                                for (int k = 0; k < forceMovementBounds[i].forceJumpBounds.Length; k++)
                                    if (forceMovementBounds[i].forceJumpBounds[k].Contains(forceMovementBounds[i].movementAI[j].transform.position))
                                    {
                                        forceMovementBounds[i].movementAI[j].PressB();
                                        break;
                                    }


                                // checks for if we should stop sidemoving because of forced jump
                                for (int k = 0; k < forceMovementBounds[i].disableMovementBounds.Length; k++)
                                    if (forceMovementBounds[i].disableMovementBounds[k].Contains(forceMovementBounds[i].movementAI[j].transform.position - transform.position))
                                    {
                                        forceMovementBounds[i].movementAI[j].sideMovement.disableMovementUntil = Time.time + 0.5f;
                                        break;
                                    }
                            }
                            else
                            {
                                // This refill happens only when the agent is inside the zones but
                                // the player conditions fail.
                                forceMovementBounds[i].baloonTimeLeft = forceMovementBounds[i].baloonDuration;
                            }
                    }
                }


            RestoreBounds(forceMovementBounds[i]);
        }
    }


    public virtual void OnDrawGizmosSelected()
    {
    }


    /// <summary>
    /// Shifts every bounds centre, targetPos and secondary target of one rule by this object's
    /// world position, saving the originals into the scratch fields. Example: a bounds centred at
    /// (2,0,0) on an object at (10,5,0) is tested at (12,5,0). Bounds is a struct, so the writes go
    /// directly through the field or array element. With centerBounds off, nothing changes.
    /// </summary>
    public virtual void ReCenterBounds(ForceMovementBounds forceMovementBounds)
    {
        if (forceMovementBounds.centerBounds)
        {
            bCenter = forceMovementBounds.bounds.center;
            forceMovementBounds.bounds.center = forceMovementBounds.bounds.center + transform.position;

            moreBCenter = new Vector3[forceMovementBounds.moreBounds.Length];
            for (int i = 0; i < moreBCenter.Length; i++)
            {
                moreBCenter[i] = forceMovementBounds.moreBounds[i].center;
                forceMovementBounds.moreBounds[i].center = forceMovementBounds.moreBounds[i].center + transform.position;
            }

            pBCenter = forceMovementBounds.playerBounds.center;
            forceMovementBounds.playerBounds.center = forceMovementBounds.playerBounds.center + transform.position;

            morePBCenter = new Vector3[forceMovementBounds.morePlayerBounds.Length];
            for (int i = 0; i < morePBCenter.Length; i++)
            {
                morePBCenter[i] = forceMovementBounds.morePlayerBounds[i].center;
                forceMovementBounds.morePlayerBounds[i].center = forceMovementBounds.morePlayerBounds[i].center + transform.position;
            }

            dJBCenter = new Vector3[forceMovementBounds.dontJumpBounds.Length];
            for (int i = 0; i < dJBCenter.Length; i++)
            {
                dJBCenter[i] = forceMovementBounds.dontJumpBounds[i].center;
                forceMovementBounds.dontJumpBounds[i].center = forceMovementBounds.dontJumpBounds[i].center + transform.position;
            }

            fJBCenter = new Vector3[forceMovementBounds.forceJumpBounds.Length];
            for (int i = 0; i < fJBCenter.Length; i++)
            {
                fJBCenter[i] = forceMovementBounds.forceJumpBounds[i].center;
                forceMovementBounds.forceJumpBounds[i].center = forceMovementBounds.forceJumpBounds[i].center + transform.position;
            }

            tPos = forceMovementBounds.targetPos;
            forceMovementBounds.targetPos = forceMovementBounds.targetPos + transform.position;

            sTPos = new Vector3[forceMovementBounds.secondaryTPos.Length];
            for (int i = 0; i < sTPos.Length; i++)
            {
                sTPos[i] = forceMovementBounds.secondaryTPos[i];
                forceMovementBounds.secondaryTPos[i] = forceMovementBounds.secondaryTPos[i] + transform.position;
            }
        }
    }


    /// <summary>
    /// Writes back the values saved by ReCenterBounds. The scratch arrays match this rule's array
    /// lengths because it runs right after ReCenterBounds on the same rule.
    /// </summary>
    public virtual void RestoreBounds(ForceMovementBounds forceMovementBounds)
    {
        if (forceMovementBounds.centerBounds)
        {
            forceMovementBounds.bounds.center = bCenter;

            for (int i = 0; i < moreBCenter.Length; i++)
                forceMovementBounds.moreBounds[i].center = moreBCenter[i];

            forceMovementBounds.playerBounds.center = pBCenter;

            for (int i = 0; i < morePBCenter.Length; i++)
                forceMovementBounds.morePlayerBounds[i].center = morePBCenter[i];

            for (int i = 0; i < dJBCenter.Length; i++)
                forceMovementBounds.dontJumpBounds[i].center = dJBCenter[i];

            for (int i = 0; i < fJBCenter.Length; i++)
                forceMovementBounds.forceJumpBounds[i].center = fJBCenter[i];

            forceMovementBounds.targetPos = tPos;

            for (int i = 0; i < sTPos.Length; i++)
                forceMovementBounds.secondaryTPos[i] = sTPos[i];
        }
    }


    public virtual void Main()
    {
    }
}
