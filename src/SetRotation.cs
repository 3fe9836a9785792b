/*
 * Forces the chosen Euler angle components of this object's world rotation to fixed values. The
 * same writes run in Update, LateUpdate and FixedUpdate, so the angles hold at each of those
 * points; setX, setY and setZ choose which axes are written.
 */
using System;
using UnityEngine;

[Serializable]
public class SetRotation : MonoBehaviour
{
    public bool update;
    public bool lateUpdate;
    public bool fixedUpdate;
    public bool setX;
    public float x;
    public bool setY;
    public float y;
    public bool setZ;
    public float z;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (setX)
        {
            // Each axis rereads eulerAngles after the previous write, because Unity can report a
            // different but equivalent Euler triple once a rotation is set.
            var newRot = transform.eulerAngles;
            newRot.x = x;
            transform.eulerAngles = newRot;
        }

        if (setY)
        {
            var newRot2 = transform.eulerAngles;
            newRot2.y = y;
            transform.eulerAngles = newRot2;
        }

        if (setZ)
        {
            var newRot3 = transform.eulerAngles;
            newRot3.z = z;
            transform.eulerAngles = newRot3;
        }
    }

    public virtual void LateUpdate()
    {
        // Repeating the writes here keeps the angles fixed after animation and other scripts'
        // Update calls.
        if (setX)
        {
            var newRot7 = transform.eulerAngles;
            newRot7.x = x;
            transform.eulerAngles = newRot7;
        }

        if (setY)
        {
            var newRot8 = transform.eulerAngles;
            newRot8.y = y;
            transform.eulerAngles = newRot8;
        }

        if (setZ)
        {
            var newRot9 = transform.eulerAngles;
            newRot9.z = z;
            transform.eulerAngles = newRot9;
        }
    }

    public virtual void FixedUpdate()
    {
        // The physics step can run zero or several times per frame, and each run reapplies the
        // angles.
        if (setX)
        {
            var newRot4 = transform.eulerAngles;
            newRot4.x = x;
            transform.eulerAngles = newRot4;
        }

        if (setY)
        {
            var newRot5 = transform.eulerAngles;
            newRot5.y = y;
            transform.eulerAngles = newRot5;
        }

        if (setZ)
        {
            var newRot6 = transform.eulerAngles;
            newRot6.z = z;
            transform.eulerAngles = newRot6;
        }
    }
}
