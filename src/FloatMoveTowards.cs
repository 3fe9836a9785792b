/*
 * Steps current toward target by at most speed*deltaTime per call, never overshooting.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatMoveTowards
{
    public float current;

    public float target;

    public float speed;

    public virtual void MoveTowards()
    {
        current = Mathf.MoveTowards(current, target, speed * Time.deltaTime);
    }
}
