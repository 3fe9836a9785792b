/*
 * Points this object's forward axis straight up once, at Start.
 */
using System;
using UnityEngine;

[Serializable]
public class Test : MonoBehaviour
{
    public virtual void Start()
    {
        transform.forward = Vector3.up;
    }

    public virtual void Update()
    {
    }
}
