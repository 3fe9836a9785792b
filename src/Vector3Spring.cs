/*
 * Damped spring toward target with constant gravity on a Vector3, advanced one deltaTime step per
 * call.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3Spring
{
    public float damp;

    public float springForce;

    public Vector3 gravity;

    public Vector3 target;

    public Vector3 current;

    public Vector3 velocity;

    /// <summary>
    /// Damping lerps velocity toward zero by deltaTime*damp*0.4 of itself each call.
    /// </summary>
    public virtual void Spring()
    {
        //change velocity
        velocity += (target - current) * Time.deltaTime * springForce * 15;

        //gravity
        velocity += gravity * Time.deltaTime;

        //dampen velocity
        velocity = Vector3.Lerp(velocity, Vector3.zero, Time.deltaTime * damp * 0.4f);

        //Apply velocity - update position
        current += velocity * Time.deltaTime;
    }
}
