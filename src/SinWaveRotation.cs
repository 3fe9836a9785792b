/*
 * Swings this object about a world axis through its own position by sin(phase + offset) × length
 * degrees. It resets to the starting local rotation each frame, so swings don't accumulate.
 */
using System;
using UnityEngine;

[Serializable]
public class SinWaveRotation : MonoBehaviour
{
    public float offset;
    public float speed = 1f;
    public float length = 10f;
    public Vector3 axis = new Vector3(0, 0, 1);

    [Space(30)] public float phase;

    public Quaternion defRot;

    public virtual void Start()
    {
        defRot = transform.localRotation;
    }

    public virtual void Update()
    {
        phase += Time.deltaTime * speed;
        transform.localRotation = defRot;
        transform.RotateAround(transform.position, axis, Mathf.Sin(phase + offset) * length);
    }
}
