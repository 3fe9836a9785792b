/*
 * Holds one rule for ForceMovementBoundsAI: the zones, target points and player conditions under
 * which matching agents are steered, plus the agents the rule applies to. SearchAI rebuilds that
 * agent list from every object tagged searchTag. When ignore is set, it skips names containing
 * ignoreString regardless of case, and it keeps only objects with a MovementAI in their children.
 */
using System;

using UnityEngine;

[Serializable]
public class ForceMovementBounds
{
    public int priority;

    [Space(30f)] public bool centerBounds;

    [Space(30f)] public Bounds bounds;
    public Bounds[] moreBounds;

    public string searchTag;
    public bool ignore;
    public string ignoreString;
    public Timer searchTimer;

    public MovementAI[] movementAI;
    public WaitForProspero[] wForProsperoAI;

    [Space(30f)] public Vector3 targetPos;
    [Space(30f)] public Vector3[] secondaryTPos;

    [Space(30f)] public bool requirePlayerPos;
    public Transform player;
    public Bounds playerBounds;
    public Bounds[] morePlayerBounds;

    [Space(30f)] public bool requirePlayerDist;
    public float playerDist;

    [Space(30f)] public Bounds[] disableMovementBounds;
    public Bounds[] dontJumpBounds;
    public Bounds[] forceJumpBounds;

    [Space(30f)] public Trigger requireTrigger;

    [Space(30f)] public float baloonDuration;
    public float baloonTimeLeft;

    public virtual void SearchAI()
    {
        GameObject[] objArr = GameObject.FindGameObjectsWithTag(searchTag);

        UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
        for (int i = 0; i < objArr.Length; i++)
        {
            if (ignore && objArr[i].name.ToLower().Contains(ignoreString.ToLower()))
            {
                continue;
            }

            MovementAI moveAI =
                (objArr[i].GetComponentInChildren<MovementAI>());
            if (moveAI != null)
                arr.Push(moveAI);
        }
        movementAI = new MovementAI[arr.length];
        movementAI =
            (MovementAI[]) (object) arr.ToBuiltin(typeof (MovementAI));


        // wForProsperoAI runs parallel to movementAI with the same indices. An entry is null where
        // the agent's own object has no WaitForProspero.
        wForProsperoAI = new WaitForProspero[movementAI.Length];
        for (int i = 0; i < wForProsperoAI.Length; i++)
            wForProsperoAI[i] = movementAI[i].gameObject.GetComponent<WaitForProspero>();
    }
}
