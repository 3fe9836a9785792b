/*
 * Eases a 2D value toward target each call; LerpHeavy also pulls it toward groundTarget at rate
 * gravity.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector2Lerp
{
    public Vector2 current;

    public Vector2 target;

    public float speed;

    public float gravity;

    public Vector2 groundTarget;

    public virtual void Lerp()
    {
        current = Vector2.Lerp(current, target, Time.deltaTime * speed);
    }

    public virtual void LerpHeavy()
    {
        current = Vector2.Lerp(current, target, Time.deltaTime * speed);
        // Runs after the target step, so both pulls compound within one call.
        current = Vector2.Lerp(current, groundTarget, Time.deltaTime * gravity);
    }
}
