// Stand-in for the Unity engine's TrackedReference, the base of AnimationState: equality is
// reference equality, and a reference whose engine side is gone (its Animation destroyed, or the
// state replaced by a new clip of the same name) compares equal to null. It has no native handle.
namespace UnityEngine
{
    public class TrackedReference
    {
        internal TrackedReference() { }

        // True once the engine side behind this reference no longer exists.
        internal virtual bool Gone { get { return false; } }

        static bool IsNull(TrackedReference r) { return ReferenceEquals(r, null) || r.Gone; }

        public static bool operator ==(TrackedReference x, TrackedReference y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(TrackedReference x, TrackedReference y) { return !(x == y); }

        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && Gone); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
