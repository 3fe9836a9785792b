/*
 * Damped spring pulling current toward target plus a constant gravity, advanced one deltaTime step
 * per call.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatSpring
{
    public float damp;

    public float springForce;

    public float gravity;

    public float target;

    public float current;

    public float velocity;

    /// <summary>
    /// Velocity is updated before position, so each step moves current with this call's new
    /// velocity.
    /// </summary>
    public virtual void Spring()
    {
        //change velocity
        velocity += (target - current) * Time.deltaTime * springForce * 15;

        //gravity
        velocity += gravity * Time.deltaTime;

        //dampen velocity
        velocity = Mathf.Lerp(velocity, 0, Time.deltaTime * damp * 0.4f);

        //Apply velocity - update position
        current += velocity * Time.deltaTime;
    }
}
