/*
 * Smooth-damps each axis separately toward target, keeping each axis's velocity in the stored
 * vector between calls.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector2SmoothDamp
{
    public Vector2 current;

    public Vector2 velocity;

    public Vector2 target;

    public float time;

    public virtual void SmoothDamp()
    {
        current.x = Mathf.SmoothDamp(current.x, target.x, ref velocity.x, time);
        current.y = Mathf.SmoothDamp(current.y, target.y, ref velocity.y, time);
    }
}
