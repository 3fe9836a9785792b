// Stand-in for the Unity engine's joints (Joint, HingeJoint, SpringJoint, ConfigurableJoint with
// JointDrive, JointMotor, JointSpring) and ConstantForce. Joints only hold their settings: the
// stand-in's plain physics solves no joint, drive, spring or motor. The auto-configured connected
// anchor is worked out from the anchor, as Unity reports it. ConstantForce's force is added to
// the Rigidbody on its object on each physics step; it has no torque or relative force.
namespace UnityEngine
{
    public struct JointSpring
    {
        public float targetPosition;
    }

    public struct JointMotor
    {
        float targetVelocityValue;
        public float targetVelocity { get { return targetVelocityValue; } set { targetVelocityValue = value; } }
    }

    public struct JointDrive
    {
        float positionSpringValue;
        float positionDamperValue;
        public float positionSpring { get { return positionSpringValue; } set { positionSpringValue = value; } }
        public float positionDamper { get { return positionDamperValue; } set { positionDamperValue = value; } }
    }

    public class Joint : Component
    {
        Rigidbody connectedBodyValue;
        Vector3 anchorValue;
        Vector3 connectedAnchorValue;
        bool autoConfigureValue = true;

        public Rigidbody connectedBody { get { return connectedBodyValue; } set { connectedBodyValue = value; } }
        // In the joint object's local space.
        public Vector3 anchor { get { return anchorValue; } set { anchorValue = value; } }

        // While autoConfigureConnectedAnchor is on, this is the anchor's place in the connected
        // body's local space (world space without a connected body); a value set then is
        // overwritten, as in Unity.
        public Vector3 connectedAnchor
        {
            get { return autoConfigureValue ? AutoConnectedAnchor() : connectedAnchorValue; }
            set { connectedAnchorValue = value; }
        }

        // Switching it off keeps the connected anchor where it was worked out to be.
        public bool autoConfigureConnectedAnchor
        {
            get { return autoConfigureValue; }
            set
            {
                if (autoConfigureValue && !value) connectedAnchorValue = AutoConnectedAnchor();
                autoConfigureValue = value;
            }
        }

        Vector3 AutoConnectedAnchor()
        {
            Vector3 world = transform.TransformPoint(anchorValue);
            return connectedBodyValue != null ? connectedBodyValue.transform.InverseTransformPoint(world) : world;
        }
    }

    public class HingeJoint : Joint
    {
        JointMotor motorValue;
        JointSpring springValue;

        public JointMotor motor { get { return motorValue; } set { motorValue = value; } }
        public JointSpring spring { get { return springValue; } set { springValue = value; } }
    }

    public class SpringJoint : Joint
    {
        float springValue = 10f;

        public float spring { get { return springValue; } set { springValue = value; } }
    }

    public class ConfigurableJoint : Joint
    {
        JointDrive xDriveValue;
        JointDrive yDriveValue;
        JointDrive angularYZDriveValue;

        public JointDrive xDrive { get { return xDriveValue; } set { xDriveValue = value; } }
        public JointDrive yDrive { get { return yDriveValue; } set { yDriveValue = value; } }
        public JointDrive angularYZDrive { get { return angularYZDriveValue; } set { angularYZDriveValue = value; } }
    }

    // A Behaviour in Unity: it pushes only while enabled.
    public class ConstantForce : Behaviour
    {
        Vector3 forceValue;

        public Vector3 force { get { return forceValue; } set { forceValue = value; } }
    }
}
