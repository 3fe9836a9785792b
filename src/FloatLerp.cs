/*
 * Eases current toward target by a deltaTime*speed fraction of the gap per call, flags whether it
 * moved, and snaps within magnet.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatLerp
{
    public float current;

    public float previous;

    public bool changed;

    public float target;

    public float speed;

    public float magnet;

    public virtual void Lerp()
    {
        current = Mathf.Lerp(current, target, Time.deltaTime * speed);

        if (previous != current)
        {
            previous = current;

            changed = true;
        }
        else changed = false;

        // The snap comes after changed is set, so it shows up as a change on the next call.
        if (magnet > 0 && Mathf.Abs(current-target) < magnet) current = target;
    }
}
