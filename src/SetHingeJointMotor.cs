/*
 * Sets the target velocity of this object's HingeJoint motor and does nothing when there is no
 * HingeJoint.
 */
using System;
using UnityEngine;

[Serializable]
public class SetHingeJointMotor : MonoBehaviour
{
    public virtual void SetHingeJointMotorTargetSpeed(float speed)
    {
        var comp = GetComponent<HingeJoint>();
        if (comp != null)
        {
            // JointMotor is a struct, so it is copied, edited and assigned back.
            var motor = comp.motor;
            motor.targetVelocity = speed;
            comp.motor = motor;
        }
    }
}
