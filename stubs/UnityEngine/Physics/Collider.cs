// Stand-in for the Unity engine's colliders (Collider, BoxCollider, SphereCollider,
// CapsuleCollider, MeshCollider) and PhysicMaterial. A collider is known to the stand-in's plain
// physics only by its world axis-aligned bounds, computed from its shape and its transform: a box
// (and a mesh, by its mesh's bounds) by its eight corners, a sphere and a capsule by their round
// ends. It does not collide by the true shape, and a material's friction is held, not applied.

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        float dynamicFrictionValue = 0.6f;
        float staticFrictionValue = 0.6f;

        public PhysicMaterial() { name = ""; }
        public PhysicMaterial(string name) { this.name = name; }

        public float dynamicFriction { get { return dynamicFrictionValue; } set { dynamicFrictionValue = value; } }
        public float staticFriction { get { return staticFrictionValue; } set { staticFrictionValue = value; } }

        internal PhysicMaterial Copy()
        {
            return new PhysicMaterial(name + " (Instance)") { dynamicFriction = dynamicFrictionValue, staticFriction = staticFrictionValue };
        }
    }

    // Unity's Collider is a Component with its own enabled flag (not a Behaviour).
    public class Collider : Component
    {
        bool enabledValue = true;
        bool isTriggerValue;
        float contactOffsetValue = 0.01f;
        PhysicMaterial materialValue;
        bool ownsMaterial;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger { get { return isTriggerValue; } set { isTriggerValue = value; } }
        public float contactOffset { get { return contactOffsetValue; } set { contactOffsetValue = Mathf.Max(value, 0f); } }

        // As in Unity, reading the material gives this collider its own instance.
        public PhysicMaterial material
        {
            get
            {
                if (!ownsMaterial)
                {
                    materialValue = materialValue == null ? new PhysicMaterial("Default (Instance)") : materialValue.Copy();
                    ownsMaterial = true;
                }
                return materialValue;
            }
            set { materialValue = value; ownsMaterial = true; }
        }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // World bounds; empty when the collider is disabled or its object inactive, as in Unity.
        public Bounds bounds
        {
            get
            {
                if (destroyed || !enabledValue || !gameObject.activeInHierarchy) return new Bounds();
                return WorldBounds();
            }
        }

        internal bool Live { get { return !destroyed && enabledValue && gameObject.activeInHierarchy; } }

        internal virtual Bounds WorldBounds() { return BoxBounds(transform, Vector3.zero, Vector3.one); }

        internal override void OnCloned() { ownsMaterial = false; }

        // A ray against this collider alone (its world bounds); a ray starting inside misses.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!Live) return false;
            if (!Physics.RayBounds(ray, WorldBounds(), maxDistance, out float distance, out Vector3 normal)) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(distance), normal, distance);
            return true;
        }

        // The axis-aligned box around a local box (center, size) carried into the world.
        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 h = size * 0.5f;
            Vector3 lo = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 hi = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 p = m.MultiplyPoint3x4(corner);
                lo = Vector3.Min(lo, p);
                hi = Vector3.Max(hi, p);
            }
            Bounds b = new Bounds();
            b.SetMinMax(lo, hi);
            return b;
        }

        internal static Vector3 AbsScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 centerValue;
        Vector3 sizeValue = Vector3.one;

        public Vector3 center { get { return centerValue; } set { centerValue = value; } }
        public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }

        internal override Bounds WorldBounds() { return BoxBounds(transform, centerValue, sizeValue); }
    }

    public class SphereCollider : Collider
    {
        Vector3 centerValue;
        float radiusValue = 0.5f;

        public Vector3 center { get { return centerValue; } set { centerValue = value; } }
        public float radius { get { return radiusValue; } set { radiusValue = value; } }

        // A sphere stays a sphere: its radius grows with the largest scale axis, as in Unity.
        internal override Bounds WorldBounds()
        {
            Vector3 s = AbsScale(transform);
            float r = Mathf.Abs(radiusValue) * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
            return new Bounds(transform.TransformPoint(centerValue), Vector3.one * (2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        Vector3 centerValue;
        float radiusValue = 0.5f;
        float heightValue = 2f;
        int directionValue = 1;

        public Vector3 center { get { return centerValue; } set { centerValue = value; } }
        public float radius { get { return radiusValue; } set { radiusValue = value; } }
        public float height { get { return heightValue; } set { heightValue = value; } }
        // The capsule's axis: 0 = X, 1 = Y, 2 = Z.
        public int direction { get { return directionValue; } set { directionValue = value; } }

        // The radius scales with the larger of the two cross axes, the height with the axis's
        // scale; the bounds hold the two end spheres.
        internal override Bounds WorldBounds()
        {
            int axis = directionValue < 0 || directionValue > 2 ? 1 : directionValue;
            Vector3 s = AbsScale(transform);
            float cross = axis == 0 ? Mathf.Max(s.y, s.z) : axis == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y);
            float r = Mathf.Abs(radiusValue) * cross;
            float half = Mathf.Max(Mathf.Abs(heightValue) * s[axis] * 0.5f, r);
            Vector3 localAxis = Vector3.zero;
            localAxis[axis] = 1f;
            Vector3 worldAxis = (transform.rotation * localAxis).normalized;
            Vector3 c = transform.TransformPoint(centerValue);
            Vector3 p1 = c + worldAxis * (half - r), p2 = c - worldAxis * (half - r);
            Vector3 ext = Vector3.one * r;
            Bounds b = new Bounds();
            b.SetMinMax(Vector3.Min(p1, p2) - ext, Vector3.Max(p1, p2) + ext);
            return b;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh sharedMeshValue;

        public Mesh sharedMesh { get { return sharedMeshValue; } set { sharedMeshValue = value; } }

        // The mesh's own bounds carried into the world; a unit box when there is no mesh.
        internal override Bounds WorldBounds()
        {
            if (sharedMeshValue == null) return BoxBounds(transform, Vector3.zero, Vector3.one);
            Bounds local = sharedMeshValue.bounds;
            return BoxBounds(transform, local.center, local.size);
        }
    }
}
