// Stand-in for the Unity engine's Mesh and MeshFilter. Nothing is uploaded or drawn: a Mesh keeps
// its vertex arrays (vertices, normals, uv, colors), its triangles per submesh and its bounds as
// plain state. As in Unity, the array getters return copies (change them, then assign them back),
// assigning triangles recalculates the bounds, RecalculateBounds computes them from the vertices,
// and RecalculateNormals gives each vertex the normalized sum of the face normals around it.
// Unity's checks are kept: triangle indices must be a multiple of 3 and point at existing
// vertices, a vertex array may not shrink below what the triangles use, and normals/uv/colors
// must be empty or as long as the vertices; a failed check logs an error and changes nothing.
// When the vertex count changes, the non-empty normals/uv/colors are cut or padded to it.
//
// MeshFilter.mesh gives the filter its own copy ("<name> Instance") of a mesh it does not own,
// the first time it is read (a filter without a mesh gets a new empty one); sharedMesh reads and
// writes the mesh as it is.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        // Arrays are never changed in place, only replaced, so a shallow copy made by
        // Object.Instantiate can share them safely.
        Vector3[] vertexArray = new Vector3[0];
        Vector3[] normalArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0];
        Color[] colorArray = new Color[0];
        int[][] subMeshes = { new int[0] };
        Mesh stateOf;          // the mesh the owner mark was made for; another one after a shallow copy
        MeshFilter owner;      // the filter this mesh is the own instance of, if any

        public Mesh() { name = ""; stateOf = this; }

        internal bool IsInstanceOf(MeshFilter filter)
        {
            if (!ReferenceEquals(stateOf, this)) { owner = null; stateOf = this; }
            return owner != null && ReferenceEquals(owner, filter);
        }
        internal void SetInstanceOf(MeshFilter filter) { stateOf = this; owner = filter; }

        internal Mesh Copy(string copyName)
        {
            var m = new Mesh { name = copyName };
            m.vertexArray = vertexArray; m.normalArray = normalArray; m.uvArray = uvArray; m.colorArray = colorArray;
            m.subMeshes = subMeshes; m.bounds = bounds;
            return m;
        }

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set
            {
                Vector3[] v = value ?? new Vector3[0];
                if (MaxIndex() >= v.Length)
                {
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                    return;
                }
                if (v.Length != vertexArray.Length)
                {
                    normalArray = Fit(normalArray, v.Length);
                    uvArray = Fit(uvArray, v.Length);
                    colorArray = Fit(colorArray, v.Length);
                }
                vertexArray = (Vector3[])v.Clone();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalArray.Clone(); }
            set { if (Fits(value, "normals")) normalArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvArray.Clone(); }
            set { if (Fits(value, "uv")) uvArray = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])colorArray.Clone(); }
            set { if (Fits(value, "colors")) colorArray = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        // All submeshes' triangles, one after another. Setting them leaves a single submesh.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (int[] s in subMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                int[] t = value ?? new int[0];
                if (!CheckTriangles(t)) return;
                subMeshes = new[] { (int[])t.Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Length; }
            set
            {
                if (value < 0) { Debug.LogError("Mesh.subMeshCount can not be negative."); return; }
                var s = new int[value][];
                for (int i = 0; i < value; i++) s[i] = i < subMeshes.Length ? subMeshes[i] : new int[0];
                subMeshes = s;
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            int[] t = triangles ?? new int[0];
            if (submesh < 0 || submesh >= subMeshes.Length)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            if (!CheckTriangles(t)) return;
            var s = (int[][])subMeshes.Clone();
            s[submesh] = (int[])t.Clone();
            subMeshes = s;
            RecalculateBounds();
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            normalArray = new Vector3[0];
            uvArray = new Vector2[0];
            colorArray = new Color[0];
            subMeshes = new[] { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertexArray[0], max = vertexArray[0];
            foreach (Vector3 v in vertexArray) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            var b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }

        // Each triangle adds its (area-weighted) face normal to its three corners; a vertex that no
        // triangle uses gets a zero normal.
        public void RecalculateNormals()
        {
            var n = new Vector3[vertexArray.Length];
            foreach (int[] s in subMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    int a = s[i], b = s[i + 1], c = s[i + 2];
                    Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normalArray = n;
        }

        int MaxIndex()
        {
            int max = -1;
            foreach (int[] s in subMeshes) foreach (int i in s) if (i > max) max = i;
            return max;
        }

        bool CheckTriangles(int[] t)
        {
            if (t.Length % 3 != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            foreach (int i in t)
                if (i < 0 || i >= vertexArray.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                    return false;
                }
            return true;
        }

        bool Fits(System.Array a, string what)
        {
            if (a == null || a.Length == 0 || a.Length == vertexArray.Length) return true;
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        static T[] Fit<T>(T[] a, int length)
        {
            if (a.Length == 0) return a;
            var r = new T[length];
            System.Array.Copy(a, r, System.Math.Min(a.Length, length));
            return r;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshValue;

        public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; } }

        public Mesh mesh
        {
            get
            {
                if (ReferenceEquals(meshValue, null))
                {
                    meshValue = new Mesh();
                    meshValue.SetInstanceOf(this);
                }
                else if (!meshValue.IsInstanceOf(this))
                {
                    meshValue = meshValue.Copy(meshValue.name + " Instance");
                    meshValue.SetInstanceOf(this);
                }
                return meshValue;
            }
            set { meshValue = value; }
        }
    }
}
