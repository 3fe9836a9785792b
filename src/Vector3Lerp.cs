/*
 * Eases a 3D value toward target each call; LerpHeavy also pulls it toward groundTarget at rate
 * gravity.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3Lerp
{
    public Vector3 current;

    public Vector3 target;

    public float speed;

    public float gravity;

    public Vector3 groundTarget;

    public virtual void Lerp()
    {
        current = Vector3.Lerp(current, target, Time.deltaTime * speed);
    }

    public virtual void LerpHeavy()
    {
        current = Vector3.Lerp(current, target, Time.deltaTime * speed);
        // Runs after the target step, so both pulls compound within one call.
        current = Vector3.Lerp(current, groundTarget, Time.deltaTime * gravity);
    }
}
