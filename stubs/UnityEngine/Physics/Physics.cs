// Stand-in for the Unity engine's Physics (with RaycastHit, Collision and ContactPoint): plain
// physics on the colliders' world axis-aligned bounds. Each fixed step (Physics.Simulate, called
// by the stand-in's frame loop) integrates the non-kinematic rigidbodies, pushes each out of the
// solid colliders it overlaps along the shallowest axis (zeroing its speed into them), then sends
// OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit for the pairs that touch. Raycasts are
// slab tests against the same bounds. It does not do restitution, friction, rotation from
// contacts, joints, sleeping, layer collision settings, or any shape finer than a box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RaycastHit also reports triangleIndex, textureCoord, barycentricCoordinate and
    /// lightmapCoord; this stub has only the collider, point, normal and distance, and the
    /// rigidbody and transform derived from them.
    /// </summary>
    public struct RaycastHit
    {
        Collider colliderValue;
        Vector3 pointValue;
        Vector3 normalValue;
        float distanceValue;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            colliderValue = collider;
            pointValue = point;
            normalValue = normal;
            distanceValue = distance;
        }

        public Collider collider { get { return colliderValue; } }
        public Vector3 point { get { return pointValue; } set { pointValue = value; } }
        public Vector3 normal { get { return normalValue; } set { normalValue = value; } }
        public float distance { get { return distanceValue; } set { distanceValue = value; } }
        public Rigidbody rigidbody { get { return colliderValue != null ? colliderValue.attachedRigidbody : null; } }
        // As in Unity: the rigidbody's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                if (rb != null) return rb.transform;
                return colliderValue != null ? colliderValue.transform : null;
            }
        }
    }

    /// <summary>
    /// Unity's ContactPoint also reports thisCollider, otherCollider and separation; this stub
    /// carries only the point and the normal.
    /// </summary>
    public struct ContactPoint
    {
        Vector3 pointValue;
        Vector3 normalValue;

        internal ContactPoint(Vector3 point, Vector3 normal) { pointValue = point; normalValue = normal; }

        public Vector3 point { get { return pointValue; } }
        // Points from the other collider towards the one that receives the message.
        public Vector3 normal { get { return normalValue; } }
    }

    // What a receiver of OnCollisionEnter/Stay/Exit learns about the other side.
    public class Collision
    {
        /// <summary>
        /// Unity's Collision also exposes collider, transform, impulse, contactCount and
        /// GetContact; this stub has no public getter for the other collider, which it keeps only
        /// to find gameObject when the other side has no rigidbody.
        /// </summary>
        readonly Collider colliderValue;
        readonly Rigidbody rigidbodyValue;
        readonly Vector3 relativeVelocityValue;
        readonly ContactPoint[] contactsValue;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            colliderValue = other;
            rigidbodyValue = otherBody;
            relativeVelocityValue = relativeVelocity;
            contactsValue = contacts;
        }

        public Rigidbody rigidbody { get { return rigidbodyValue; } }
        // The other side's velocity less the receiver's, taken before contacts were resolved.
        public Vector3 relativeVelocity { get { return relativeVelocityValue; } }
        // One contact at the middle of the touching faces; none on exit.
        public ContactPoint[] contacts { get { return contactsValue; } }
        // The rigidbody's object when the other side has one, else the collider's (on exit the
        // other side may already be destroyed).
        public GameObject gameObject
        {
            get
            {
                if (!ReferenceEquals(rigidbodyValue, null)) return rigidbodyValue.gameObject;
                return ReferenceEquals(colliderValue, null) ? null : colliderValue.gameObject;
            }
        }
    }

    /// <summary>
    /// Unity's Physics also has sphere, box and capsule casts, overlap and check queries, and a
    /// QueryTriggerInteraction argument; this stub offers only Raycast and RaycastAll, and every
    /// query here includes triggers.
    /// </summary>
    public static class Physics
    {
        // Unity's default query mask: every layer but "Ignore Raycast" (layer 2).
        const int DefaultRaycastLayers = ~(1 << 2);
        const int SolveIterations = 4;
        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get; set; } = DefaultGravity;

        // Pairs that touched after the last step.
        static Dictionary<PairKey, Pair> touching = new Dictionary<PairKey, Pair>(PairKey.Comparer);

        internal static void Reset()
        {
            gravity = DefaultGravity;
            touching = new Dictionary<PairKey, Pair>(PairKey.Comparer);
        }

        // ---- queries ----

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Cast(ray, maxDistance, layerMask))
                if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return Cast(ray, maxDistance, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance);
        }

        // Every live collider (triggers too, Unity's default) on a layer in the mask whose world
        // bounds the ray enters within maxDistance; in scene order, not by distance.
        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-12f || !(maxDistance >= 0f)) return hits;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if ((layerMask & (1 << (go.layer & 31))) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Collider col) || col.destroyed || !col.enabled) continue;
                    if (RayBounds(ray, col.WorldBounds(), maxDistance, out float d, out Vector3 n))
                        hits.Add(new RaycastHit(col, ray.GetPoint(d), n, d));
                }
            }
            return hits;
        }

        // Slab test. A ray that starts inside the box does not hit it (as Unity's queries); the
        // normal is that of the face the ray enters through.
        internal static bool RayBounds(Ray ray, Bounds b, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int nearAxis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tNear) { tNear = t1; nearAxis = i; }
                if (t2 < tFar) tFar = t2;
            }
            if (nearAxis < 0 || tNear > tFar || tNear < 0f || tNear > maxDistance) return false;
            distance = tNear;
            // The normal is always a world axis of the box, never the surface normal of the
            // collider's real shape. For example, a ray along (1, 1, 0) that enters a
            // SphereCollider's bounds through their low x face gets (-1, 0, 0) here, while Unity
            // would give the sphere's outward normal at the hit point.
            normal[nearAxis] = d[nearAxis] > 0f ? -1f : 1f;
            return true;
        }

        // ---- the fixed step ----

        sealed class Entry
        {
            public Collider collider;
            public Rigidbody body;
            public Bounds bounds;
            public bool Dynamic { get { return body != null && !body.isKinematic; } }
        }

        sealed class Pair
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public bool trigger;
            public Bounds boundsA, boundsB;
        }

        struct PairKey
        {
            public Collider a, b;
            public PairKey(Collider a, Collider b) { this.a = a; this.b = b; }

            public static readonly IEqualityComparer<PairKey> Comparer = new KeyComparer();
            sealed class KeyComparer : IEqualityComparer<PairKey>
            {
                public bool Equals(PairKey x, PairKey y)
                {
                    return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
                }
                public int GetHashCode(PairKey k)
                {
                    return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(k.a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(k.b);
                }
            }
        }

        internal static void Simulate(float dt)
        {
            if (dt <= 0f) return;
            var entries = new List<Entry>();
            var bodies = new List<Rigidbody>();
            var forces = new List<ConstantForce>();
            var bodyOf = new Dictionary<Transform, Rigidbody>(ReferenceEqualityComparer.Instance);
            var gathered = new List<GameObject>(Engine.LiveObjects());
            foreach (GameObject go in gathered)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c.destroyed) continue;
                    if (c is Rigidbody rb) bodies.Add(rb);
                    else if (c is Collider col && col.enabled) entries.Add(new Entry { collider = col });
                    else if (c is ConstantForce cf && cf.enabled) forces.Add(cf);
                }
            }
            foreach (Entry e in entries) e.body = BodyOf(e.collider.transform, bodyOf);

            foreach (ConstantForce cf in forces)
            {
                Rigidbody rb = cf.gameObject.GetComponent<Rigidbody>();
                if (rb != null) rb.AddForce(cf.force);
            }

            // Move the bodies.
            var solidsOf = new Dictionary<Rigidbody, List<Entry>>(ReferenceEqualityComparer.Instance);
            foreach (Entry e in entries)
            {
                if (e.body == null) continue;
                if (!solidsOf.TryGetValue(e.body, out List<Entry> list)) solidsOf[e.body] = list = new List<Entry>();
                list.Add(e);
            }
            foreach (Rigidbody rb in bodies)
            {
                if (rb.isKinematic) { rb.StepKinematic(); rb.impactVelocity = rb.velocity; continue; }
                // Unity works out an inertia tensor from the shapes and placement of the body's
                // colliders. Here the rigidbody is given only the size of the box that wraps all
                // its solid and trigger colliders, or (1, 1, 1) when it has none.
                rb.inertiaSize = InertiaSize(rb, solidsOf);
                rb.Integrate(dt);
                rb.impactVelocity = rb.velocity;
            }
            foreach (Entry e in entries) e.bounds = e.collider.WorldBounds();

            ResolveOverlaps(entries, solidsOf);
            SendMessages(FindTouching(entries));
        }

        static Rigidbody BodyOf(Transform t, Dictionary<Transform, Rigidbody> cache)
        {
            if (t == null) return null;
            if (cache.TryGetValue(t, out Rigidbody found)) return found;
            Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
            if (rb == null) rb = BodyOf(t.parent, cache);
            cache[t] = rb;
            return rb;
        }

        static Vector3 InertiaSize(Rigidbody rb, Dictionary<Rigidbody, List<Entry>> solidsOf)
        {
            if (!solidsOf.TryGetValue(rb, out List<Entry> list) || list.Count == 0) return Vector3.one;
            Bounds all = list[0].collider.WorldBounds();
            for (int i = 1; i < list.Count; i++) all.Encapsulate(list[i].collider.WorldBounds());
            return all.size;
        }

        // Pushes each non-kinematic body out of the solid colliders it overlaps, along the axis of
        // least penetration, and takes away its speed into them. Two non-kinematic bodies share
        // the push by their masses and end with a common speed along the axis.
        static void ResolveOverlaps(List<Entry> entries, Dictionary<Rigidbody, List<Entry>> solidsOf)
        {
            var solids = entries.FindAll(e => !e.collider.isTrigger);
            for (int iteration = 0; iteration < SolveIterations; iteration++)
            {
                bool moved = false;
                foreach (Entry a in solids)
                {
                    if (!a.Dynamic) continue;
                    Rigidbody body = a.body;
                    foreach (Entry c in solids)
                    {
                        if (ReferenceEquals(c.body, body)) continue;
                        Bounds ba = a.bounds, bc = c.bounds;
                        int axis = -1;
                        float depth = float.PositiveInfinity;
                        bool overlap = true;
                        for (int i = 0; i < 3 && overlap; i++)
                        {
                            float o = Math.Min(ba.max[i], bc.max[i]) - Math.Max(ba.min[i], bc.min[i]);
                            if (o <= 0f) overlap = false;
                            else if (o < depth && !body.PositionFrozen(i)) { depth = o; axis = i; }
                        }
                        if (!overlap || axis < 0) continue;

                        Vector3 n = Vector3.zero;
                        n[axis] = ba.center[axis] >= bc.center[axis] ? 1f : -1f;
                        Rigidbody other = c.Dynamic && !c.body.PositionFrozen(axis) ? c.body : null;
                        float share = other == null ? 1f : other.mass / (body.mass + other.mass);
                        Shift(body, n * (depth * share), solidsOf);
                        if (other != null) Shift(other, -n * (depth * (1f - share)), solidsOf);

                        Vector3 v = body.velocity;
                        if (other == null)
                        {
                            float into = Vector3.Dot(v, n);
                            if (into < 0f) body.velocity = v - n * into;
                        }
                        else
                        {
                            Vector3 w = other.velocity;
                            float va = Vector3.Dot(v, n), vb = Vector3.Dot(w, n);
                            if (va - vb < 0f)
                            {
                                float common = (va * body.mass + vb * other.mass) / (body.mass + other.mass);
                                body.velocity = v + n * (common - va);
                                other.velocity = w + n * (common - vb);
                            }
                        }
                        moved = true;
                    }
                }
                if (!moved) break;
            }
        }

        static void Shift(Rigidbody body, Vector3 delta, Dictionary<Rigidbody, List<Entry>> solidsOf)
        {
            if (delta.sqrMagnitude == 0f) return;
            body.transform.position += delta;
            if (!solidsOf.TryGetValue(body, out List<Entry> list)) return;
            foreach (Entry e in list)
            {
                Bounds b = e.bounds;
                b.center += delta;
                e.bounds = b;
            }
        }

        // Pairs that touch now. A pair with a trigger needs a rigidbody on one side; a solid pair
        // needs a non-kinematic one and counts as touching within both contact offsets.
        static Dictionary<PairKey, Pair> FindTouching(List<Entry> entries)
        {
            var now = new Dictionary<PairKey, Pair>(PairKey.Comparer);
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry b = entries[j];
                    if (a.body == null && b.body == null) continue;
                    if (ReferenceEquals(a.body, b.body)) continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (!trigger && !a.Dynamic && !b.Dynamic) continue;
                    float skin = trigger ? 0f : a.collider.contactOffset + b.collider.contactOffset;
                    Bounds ba = a.bounds, bb = b.bounds;
                    bool touch = true;
                    for (int k = 0; k < 3 && touch; k++)
                        if (ba.min[k] > bb.max[k] + skin || bb.min[k] > ba.max[k] + skin) touch = false;
                    if (!touch) continue;
                    now[new PairKey(a.collider, b.collider)] = new Pair
                    {
                        a = a.collider, b = b.collider, bodyA = a.body, bodyB = b.body,
                        trigger = trigger, boundsA = ba, boundsB = bb
                    };
                }
            }
            return now;
        }

        enum Phase { Enter, Stay, Exit }

        static void SendMessages(Dictionary<PairKey, Pair> now)
        {
            var calls = new List<KeyValuePair<Pair, Phase>>();
            foreach (var kv in now)
            {
                if (touching.TryGetValue(kv.Key, out Pair before))
                {
                    if (before.trigger == kv.Value.trigger) { calls.Add(new KeyValuePair<Pair, Phase>(kv.Value, Phase.Stay)); continue; }
                    calls.Add(new KeyValuePair<Pair, Phase>(before, Phase.Exit));
                }
                calls.Add(new KeyValuePair<Pair, Phase>(kv.Value, Phase.Enter));
            }
            foreach (var kv in touching)
                if (!now.ContainsKey(kv.Key)) calls.Add(new KeyValuePair<Pair, Phase>(kv.Value, Phase.Exit));
            touching = now;

            foreach (var call in calls)
            {
                Pair p = call.Key;
                Phase phase = call.Value;
                if (p.trigger)
                {
                    string message = phase == Phase.Enter ? "OnTriggerEnter" : phase == Phase.Stay ? "OnTriggerStay" : "OnTriggerExit";
                    Deliver(p.a, p.bodyA, message, p.b);
                    Deliver(p.b, p.bodyB, message, p.a);
                }
                else
                {
                    string message = phase == Phase.Enter ? "OnCollisionEnter" : phase == Phase.Stay ? "OnCollisionStay" : "OnCollisionExit";
                    Deliver(p.a, p.bodyA, message, MakeCollision(p, true, phase));
                    Deliver(p.b, p.bodyB, message, MakeCollision(p, false, phase));
                }
            }
        }

        static Collision MakeCollision(Pair p, bool forA, Phase phase)
        {
            Collider other = forA ? p.b : p.a;
            Rigidbody self = forA ? p.bodyA : p.bodyB, otherBody = forA ? p.bodyB : p.bodyA;
            Vector3 relative = Velocity(otherBody, phase) - Velocity(self, phase);
            ContactPoint[] contacts;
            if (phase == Phase.Exit) contacts = new ContactPoint[0];
            else
            {
                Bounds mine = forA ? p.boundsA : p.boundsB, theirs = forA ? p.boundsB : p.boundsA;
                contacts = new[] { Contact(mine, theirs) };
            }
            return new Collision(other, otherBody, relative, contacts);
        }

        static Vector3 Velocity(Rigidbody rb, Phase phase)
        {
            if (rb == null) return Vector3.zero;
            return phase == Phase.Exit ? rb.velocity : rb.impactVelocity;
        }

        // The middle of the region where the two boxes meet, on the axis where they overlap
        // least; the normal points from theirs to mine along that axis.
        static ContactPoint Contact(Bounds mine, Bounds theirs)
        {
            Vector3 point = Vector3.zero;
            int axis = 0;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = Math.Max(mine.min[i], theirs.min[i]), hi = Math.Min(mine.max[i], theirs.max[i]);
                point[i] = (lo + hi) * 0.5f;
                if (hi - lo < least) { least = hi - lo; axis = i; }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = mine.center[axis] >= theirs.center[axis] ? 1f : -1f;
            return new ContactPoint(point, normal);
        }

        // To the collider's object and, when different, its rigidbody's object; only live,
        // active objects receive.
        static void Deliver(Collider self, Rigidbody body, string message, object arg)
        {
            GameObject go = ReferenceEquals(self, null) ? null : self.gameObject;
            if (go != null && go.activeInHierarchy) Engine.Send(go, message, arg);
            if (!ReferenceEquals(body, null) && !body.destroyed)
            {
                GameObject bgo = body.gameObject;
                if (!ReferenceEquals(bgo, go) && bgo != null && bgo.activeInHierarchy) Engine.Send(bgo, message, arg);
            }
        }
    }
}
