/*
 * Spins an object in step with its rigidbody's horizontal velocity so it appears to roll, either
 * by rotating the transform or by setting the body's z angular velocity.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BoulderRotation : MonoBehaviour
{
    public Rigidbody rb;
    public float multiplier;
    public bool useTransform;
    public Vector3 tAxis;
    public bool local;

    public virtual void Start()
    {
        if (rb == null) rb = GetComponent<Rigidbody>();
    }

    public virtual void Update()
    {
        if (useTransform)
        {
            
            var axis = new Vector3();
            if (local)
                axis = transform.TransformDirection(tAxis);
            else
                axis = tAxis;
            // The rate is velocity.x times multiplier over (scale magnitude · π). With velocity.x
            // 2, multiplier 1 and unit scale (magnitude ≈ 1.73), that is about 0.37; here it is
            // applied as degrees each frame, and below as radians per second.
            transform.RotateAround(transform.position, axis,  (rb.velocity.x * multiplier) / (transform.localScale.magnitude * 3.1415927f));
        }
        else
        {
            var angularSpeed = rb.velocity.x * multiplier / (transform.localScale.magnitude * 3.1415927f);
            var angularVelocity = rb.angularVelocity;
            angularVelocity.z = angularSpeed;
            rb.angularVelocity = angularVelocity;
        }
    }

    public virtual void Main()
    {
    }

    public BoulderRotation()
    {
        tAxis = Vector3.forward;
    }
}
