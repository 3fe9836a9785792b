/*
 * Damps current toward target over roughly time seconds; velocity must persist between calls.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatSmoothDamp
{
    public float current;

    public float velocity;

    public float target;

    public float time;

    public virtual void SmoothDamp()
    {
        current = Mathf.SmoothDamp(current, target, ref velocity, time);
    }
}
