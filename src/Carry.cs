/*
 * Drags bodies touching this Rigidbody along with its surface. For each contact it takes this
 * body's velocity at that point, removes the part along the contact normal and restores the
 * original speed. It then eases the other body toward that velocity times velocityMagnitudeMul.
 */
using System;
using UnityEngine;

[Serializable]
public class Carry : MonoBehaviour
{
    //Main
    public Rigidbody rb;
    public Color[] colors;

    //Debug
    public float velocityAcceleration = 10;
    public float velocityMagnitudeMul = 1.2f;
    public float debugSize = 10;

    public void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void Update()
    {
    }

    public void OnCollisionStay(Collision cInfo)
    {
        for (int i = 0; i < cInfo.contacts.Length; i++)
        {
            if (cInfo.rigidbody != null)
            {
                Vector3 rbVel = rb.GetPointVelocity(cInfo.contacts[i].point);
                float velMag = rbVel.magnitude;

                Matrix4x4 l2w = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(cInfo.contacts[i].normal, Vector3.forward), Vector3.one);
                // LookRotation makes local z the contact normal, so zeroing z removes motion into
                // or out of the surface.
                rbVel = l2w.inverse.MultiplyVector(rbVel);
                rbVel.z = 0;
                rbVel = l2w.MultiplyVector(rbVel);
                // Keeps the full speed after flattening, and a velocity purely along the normal
                // becomes zero.
                rbVel = rbVel.normalized * velMag;

                // Only bodies slower than the target are pushed, and faster ones keep their
                // velocity.
                if (cInfo.rigidbody.velocity.magnitude < rbVel.magnitude * velocityMagnitudeMul)
                {
                    cInfo.rigidbody.velocity = Vector3.Lerp(cInfo.rigidbody.velocity, rbVel * velocityMagnitudeMul, Time.deltaTime * velocityAcceleration);

                    DebugUtility.DrawArrow(cInfo.rigidbody.position, rbVel * debugSize);
                }
            }
        }
    }
}
