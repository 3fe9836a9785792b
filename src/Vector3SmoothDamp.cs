/*
 * Smooth-damps the vector toward target over about time seconds; velocity must persist across
 * calls.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3SmoothDamp
{
    public Vector3 current;

    public Vector3 velocity;

    public Vector3 target;

    public float time;

    public virtual void SmoothDamp()
    {
        current = Vector3.SmoothDamp(current, target, ref velocity, time);
    }
}
