/*
 * Steers a WingedFlightAI away from a point. On each enabled frame it picks the side opposite
 * flyAwayFromPoint, probes the ground ahead on that side, and hands the resulting target to the
 * flight AI with extra height on. Start needs a parent whose children include a WingedFlightAI.
 */
using System;

using UnityEngine;

[Serializable]
public class FlyAwayAI : MonoBehaviour
{
    public bool enableFlyAway;
    public WingedFlightAI wingedFlightAI;

    public Vector3 flyAwayFromPoint;
    public Transform flyAwayFromTransform;

    public int flyDirection;
    public float rayCastDistance;
    public float rayCastHeight;
    public float flyHeight;

    public Vector3 targetPosition;

    public bool foundGround;
    public string groundName;

    public bool debug;


    public virtual void Start()
    {
        wingedFlightAI =
            transform.parent.GetComponentInChildren<WingedFlightAI>();
    }


    public virtual void Update()
    {
        if (enableFlyAway)
        {
            if (flyAwayFromTransform != null)
                flyAwayFromPoint = flyAwayFromTransform.position;

            // Mathf.Sign returns 1 for zero, so a character exactly above the point flies right.
            flyDirection =
            (int) Mathf.Sign(transform.position.x - flyAwayFromPoint.x);


            GetTargetPosition();

            wingedFlightAI.targetPosition = targetPosition;
            wingedFlightAI.useExtraHeight = true;
        }


        if (debug)
            DebugUtility.DrawPoint(targetPosition, 0.2f, Color.yellow);
    }


    /// <summary>
    /// Casts a 10-unit ray straight down from a point rayCastDistance ahead and rayCastHeight up,
    /// keeps the highest hit, and targets flyHeight above it. With no hit, the target is
    /// rayCastDistance ahead at the current height.
    /// </summary>
    public virtual void GetTargetPosition()
    {
        RaycastHit[] hits = Physics.RaycastAll(
            new Vector3(
                transform.position.x + (rayCastDistance*flyDirection),
                transform.position.y + rayCastHeight,
                transform.position.z),
            Vector3.down, 10);

        if (debug)
            DebugUtility.DrawArrow(new Vector3(
                transform.position.x + (rayCastDistance*flyDirection),
                transform.position.y + rayCastHeight,
                transform.position.z),
                Vector3.down);


        // A default RaycastHit has no transform, which the loop below treats as "nothing chosen
        // yet".
        RaycastHit hit = new RaycastHit();

        foundGround = false;
        for (int i = 0; i < hits.Length; i++)
            if (hit.transform == null)
                hit = hits[i];
            else if (hits[i].point.y > hit.point.y) hit = hits[i];


        if (hit.transform != null)
        {
            targetPosition = hit.point + (Vector3.up*flyHeight);
            foundGround = true;
        }
        else
            targetPosition = transform.position +
                             Vector3.right*rayCastDistance*flyDirection;
    }


    public virtual void Main()
    {
    }
}
