/*
 * Advances a damped spring pulling current toward target by one deltaTime step per call, updating
 * velocity before position.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3SpringAdvanced
{
    public float damp;

    public float springForce;

    public Vector3 target;

    public Vector3 gravity;

    public float springCurve;

    public Vector3 current;

    public Vector3 velocity;

    /// <summary>
    /// Example: damp 5 at deltaTime 0.02 gives a lerp fraction of 0.04, so 96% of velocity remains.
    /// </summary>
    public virtual void Spring()
    {
        //change velocity
        velocity += (target - current) * Time.deltaTime * springForce * 15;

        //dampen velocity
        velocity = Vector3.Lerp(velocity, Vector3.zero, Time.deltaTime * damp * 0.4f);

        //Apply velocity - update position
        current += velocity * Time.deltaTime;
    }
}
