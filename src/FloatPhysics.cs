/*
 * Decays speed toward zero at rate drag each call, then integrates it into current.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatPhysics
{
    public float current;

    public float speed;

    public float drag;

    public virtual void Update()
    {
        speed = Mathf.Lerp(speed, 0, Time.deltaTime * drag);

        current += speed * Time.deltaTime;
    }
}
