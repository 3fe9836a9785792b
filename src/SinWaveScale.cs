/*
 * Pulses this object's local x scale around its starting value by sin(phase + offset) × length,
 * with phase advancing by speed per second.
 */
using System;
using UnityEngine;

[Serializable]
public class SinWaveScale : MonoBehaviour
{
    public float offset;
    public float speed = 1f;
    public float length = 0.25f;
    public bool x = true;

    [Space(30)] public float phase;

    public Vector3 defScale;

    public virtual void Start()
    {
        defScale = transform.localScale;
    }

    public virtual void Update()
    {
        phase += Time.deltaTime * speed;
        // With the default length, x scale moves 0.25 either side of its start, for example 0.75
        // to 1.25 from 1.
        var scale = defScale.x + Mathf.Sin(phase + offset) * length;
        if (x)
        {
            var localScale = transform.localScale;
            localScale.x = scale;
            transform.localScale = localScale;
        }
    }
}
