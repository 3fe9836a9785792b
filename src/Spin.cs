/*
 * Rotates this object each frame about its local axes by rotation degrees per second. With
 * additive, it turns by addRot instead, which grows by rotation every second, so the spin speeds
 * up.
 */
using System;
using UnityEngine;

[Serializable]
public class Spin : MonoBehaviour
{
    [Header("-------------Input---------------")]
    public bool additive;

    public Vector3 rotation;

    [Header("-------------Values---------------")]
    public Vector3 addRot;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (additive)
        {
            addRot += rotation * Time.deltaTime;
            transform.rotation = transform.rotation * Quaternion.Euler(addRot * Time.deltaTime);
        }
        else
        {
            transform.rotation = transform.rotation * Quaternion.Euler(rotation * Time.deltaTime);
        }
    }
}
