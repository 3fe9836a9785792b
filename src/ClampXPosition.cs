/*
 * Keeps the object inside an axis-aligned box every late frame, clamping all three axes despite
 * the class name; the box can be recentred once on the current position plus addOffset, or rebuilt
 * once from the min and max fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ClampXPosition : MonoBehaviour
{
    public Bounds bounds = default(Bounds);

    [Space(30)]
    public bool useFirstLateFramePos;
    public Vector3 addOffset;

    [Space(30)]
    public bool setMinMax;

    public float minX;

    public float maxX;

    public float minY;

    public float maxY;

    public float minZ;

    public float maxZ;

    public bool debug;

    public virtual void Start()
    {
    }

    public virtual void LateUpdate()
    {
        // One-shot: moves the box centre but keeps its size, then clears the flag so the centre
        // stays fixed afterwards.
        if (useFirstLateFramePos) {
            bounds.center = transform.position + addOffset;
            useFirstLateFramePos = false;
        }

        if (setMinMax)
        {
            setMinMax = false;
            bounds.SetMinMax(new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ));
        }

        // Example: min.x 0, max.x 5 and position x 7 gives x 5.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, bounds.min.x, bounds.max.x), transform.position.y, transform.position.z);
        transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, bounds.min.y, bounds.max.y), transform.position.z);
        transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Clamp(transform.position.z, bounds.min.z, bounds.max.z));
    }

    public virtual void OnDrawGizmosSelected()
    {
    }
}
