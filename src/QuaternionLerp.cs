/*
 * Eases current rotation toward target by a deltaTime*speed fraction each call.
 */
using System;
using UnityEngine;

[Serializable]
public class QuaternionLerp
{
    public Quaternion current;

    public Quaternion target;

    public float speed;

    public virtual void Lerp()
    {
        current = Quaternion.Lerp(current, target, Time.deltaTime * speed);
    }
}
