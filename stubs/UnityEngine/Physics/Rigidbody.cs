// Stand-in for the Unity engine's Rigidbody: linear and angular velocity, mass, drag, gravity,
// kinematic flag and constraints, integrated by the stand-in's plain physics (Physics.Simulate)
// on the fixed step. Forces and torques gather between steps and are applied in the next step
// as F/m*dt. It does not do sleeping, interpolation, continuous collision detection, ForceMode,
// a real inertia tensor (a box the size of the body's colliders stands in for it) or a
// centre of mass apart from the transform's position.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = FreezePositionX | FreezePositionY | FreezePositionZ,
        FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ,
        FreezeAll = FreezePosition | FreezeRotation
    }

    public class Rigidbody : Component
    {
        // Unity's default limit on angular speed, in radians per second.
        internal const float MaxAngularSpeed = 7f;

        Vector3 velocityValue;
        Vector3 angularVelocityValue;
        float massValue = 1f;
        float dragValue;
        float angularDragValue = 0.05f;
        bool useGravityValue = true;
        bool isKinematicValue;
        RigidbodyConstraints constraintsValue;

        // Gathered between steps, used up by the next step.
        internal Vector3 force, torque;
        internal bool hasMoveTarget;
        internal Vector3 moveTarget;
        // Set by Physics each step: velocity before contacts were resolved, and the size of the
        // box that stands in for the inertia tensor.
        internal Vector3 impactVelocity;
        internal Vector3 inertiaSize = Vector3.one;

        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
        public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; } }
        public float mass { get { return massValue; } set { massValue = Mathf.Max(value, 1e-7f); } }
        public float drag { get { return dragValue; } set { dragValue = Mathf.Max(value, 0f); } }
        public float angularDrag { get { return angularDragValue; } set { angularDragValue = Mathf.Max(value, 0f); } }
        public bool useGravity { get { return useGravityValue; } set { useGravityValue = value; } }
        public bool isKinematic { get { return isKinematicValue; } set { isKinematicValue = value; } }
        public RigidbodyConstraints constraints { get { return constraintsValue; } set { constraintsValue = value; } }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 f) { force += f; }
        public void AddTorque(Vector3 t) { torque += t; }

        public void AddForceAtPosition(Vector3 f, Vector3 point)
        {
            force += f;
            torque += Vector3.Cross(point - transform.position, f);
        }

        // The push falls off linearly to nothing at the radius (a radius of 0 reaches everywhere)
        // and acts at the point of the body's colliders nearest the explosion. The direction is
        // taken from an explosion centre lowered by upwardsModifier, which lifts the push.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 centre = transform.position;
            Vector3 nearest = centre;
            bool any = false;
            Bounds all = new Bounds();
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.attachedRigidbody != this) continue;
                Bounds b = c.WorldBounds();
                if (!any) { all = b; any = true; } else all.Encapsulate(b);
            }
            if (any) nearest = all.ClosestPoint(explosionPosition);
            float distance = (nearest - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = nearest - from;
            if (dir.sqrMagnitude < 1e-12f) dir = centre - from;
            if (dir.sqrMagnitude < 1e-12f) dir = Vector3.up;
            AddForceAtPosition(dir.normalized * (explosionForce * falloff), nearest);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocityValue + Vector3.Cross(angularVelocityValue, worldPoint - transform.position);
        }

        // Applied at the start of the next physics step.
        public void MovePosition(Vector3 target) { moveTarget = target; hasMoveTarget = true; }

        internal override void OnCloned() { force = Vector3.zero; torque = Vector3.zero; hasMoveTarget = false; }

        bool Frozen(RigidbodyConstraints c) { return (constraintsValue & c) != 0; }
        internal bool PositionFrozen(int axis)
        {
            return Frozen(axis == 0 ? RigidbodyConstraints.FreezePositionX : axis == 1 ? RigidbodyConstraints.FreezePositionY : RigidbodyConstraints.FreezePositionZ);
        }

        internal void ApplyMoveTarget()
        {
            if (!hasMoveTarget) return;
            hasMoveTarget = false;
            transform.position = moveTarget;
        }

        // A kinematic body is moved only by MovePosition and scripts; what was gathered is dropped.
        internal void StepKinematic()
        {
            ApplyMoveTarget();
            force = Vector3.zero;
            torque = Vector3.zero;
        }

        internal void Integrate(float dt)
        {
            ApplyMoveTarget();
            Vector3 v = velocityValue;
            if (useGravityValue) v += Physics.gravity * dt;
            v += force * (dt / massValue);

            // Principal moments of a solid box of the colliders' size and the body's mass.
            Vector3 s = inertiaSize;
            float k = massValue / 12f;
            Vector3 inertia = new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
            Vector3 w = angularVelocityValue;
            for (int i = 0; i < 3; i++) if (inertia[i] > 1e-9f) w[i] += torque[i] / inertia[i] * dt;
            force = Vector3.zero;
            torque = Vector3.zero;

            v *= 1f / (1f + dragValue * dt);
            w *= 1f / (1f + angularDragValue * dt);
            if (w.magnitude > MaxAngularSpeed) w = w.normalized * MaxAngularSpeed;

            if (Frozen(RigidbodyConstraints.FreezePositionX)) v.x = 0f;
            if (Frozen(RigidbodyConstraints.FreezePositionY)) v.y = 0f;
            if (Frozen(RigidbodyConstraints.FreezePositionZ)) v.z = 0f;
            if (Frozen(RigidbodyConstraints.FreezeRotationX)) w.x = 0f;
            if (Frozen(RigidbodyConstraints.FreezeRotationY)) w.y = 0f;
            if (Frozen(RigidbodyConstraints.FreezeRotationZ)) w.z = 0f;
            velocityValue = v;
            angularVelocityValue = w;

            if (v.sqrMagnitude > 0f) transform.position += v * dt;
            float speed = w.magnitude;
            if (speed > 1e-9f)
                transform.rotation = (Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation).normalized;
        }
    }
}
