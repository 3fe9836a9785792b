/*
 * Per-axis damped spring: each call adds spring pull and gravity to velocity, damps velocity, then
 * moves current by it.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector2Spring
{
    public float damp;

    public float springForce;

    public Vector2 gravity;

    public Vector2 target;

    public Vector2 current;

    public Vector2 velocity;

    public virtual void Spring()
    {
        //change velocity
        velocity.x += (target.x - current.x) * Time.deltaTime * springForce * 15;
        // The factor 15 and the 0.4 damping scale match the other spring classes, so tuned values
        // carry across between them.
        velocity.y += (target.y - current.y) * Time.deltaTime * springForce * 15;

        //gravity
        velocity.x += gravity.x * Time.deltaTime;
        velocity.y += gravity.y * Time.deltaTime;

        //dampen velocity
        velocity.x = Mathf.Lerp(velocity.x, 0, Time.deltaTime * damp * 0.4f);
        velocity.y = Mathf.Lerp(velocity.y, 0, Time.deltaTime * damp * 0.4f);

        //Apply velocity - update position
        current.x += velocity.x * Time.deltaTime;
        current.y += velocity.y * Time.deltaTime;
    }
}
