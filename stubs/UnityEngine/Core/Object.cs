// Stand-in for the Unity engine's UnityEngine.Object: names, Unity's null semantics (a destroyed
// object compares equal to null), Instantiate (a deep copy of a GameObject tree whose references
// inside the tree point at the copies), Destroy at the end of the frame, DontDestroyOnLoad and
// FindObjectOfType(s) over the live scene. It does not load assets, keep instance IDs stable
// across runs or serialize anything to disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// The type is shown by its short name here, as in "Player (GameObject)", while Unity's
        /// text uses the full name with its namespace, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Given a child, this marks the root of its hierarchy to survive scene loads, while
            // Unity keeps only root objects and only warns when given a child.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            // As in Unity, the array's element type is the type asked for, so callers may cast it.
            var typed = (Object[])System.Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            found.CopyTo(typed);
            return typed;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        // Copies the whole tree of the original's GameObject, then wakes the copy as a scene object.
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An Object with no GameObject gets a shallow MemberwiseClone that shares its
            // reference fields and keeps its name, while Unity copies its serialized state and
            // adds "(Clone)" to the name.
            if (source == null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var sourceObjects = new List<GameObject>();
            GameObject copy = CloneTree(source, map, sourceObjects);
            foreach (GameObject go in sourceObjects)
                foreach (Component c in go.components)
                    CopyFields(c, (Component)map[c], map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(null, true);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!position.HasValue && source.transform.parent != null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            foreach (Component c in map.Values.OfType<Component>())
            {
                if (c is Behaviour b) b.awoken = b.started = b.enabledCalled = false;
                c.OnCloned();
            }
            Engine.Wake(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> sources)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            go.isStatic = source.isStatic;
            go.transform.CopyLocal(source.transform);
            map[source] = go;
            sources.Add(source);
            foreach (Component c in source.components)
            {
                Component cc = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { cc.gameObject = go; go.components.Add(cc); Engine.Register(cc); }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject cg = CloneTree(child.gameObject, map, sources);
                cg.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Engine types copy their whole state; the game's types copy what Unity serializes
        // (public fields and [SerializeField] ones of serializable types, not [NonSerialized]).
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Transform) || t == typeof(MonoBehaviour)) continue;
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || (!engineType && !Serialized(f))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        // The fields of a script that Unity serializes: public or [SerializeField], not
        // [NonSerialized] or readonly, of a type that Unity serializes.
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
            Type t = f.FieldType;
            // Any struct passes here, while Unity serializes only primitives, enums, its own
            // structs and [Serializable] ones, so a plain custom struct field is copied here but
            // not by Unity.
            return t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)
                || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 12) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is System.Array arr)
            {
                var copy = System.Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            object c = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = c;
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                    if (!f.IsLiteral) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
            return c;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
