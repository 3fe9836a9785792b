// Stand-in for the Unity engine's Material, Shader and Texture. Nothing is drawn or compiled:
// a Material is a named bag of shader properties that the code reads back (colours, vectors,
// textures with their offsets and scales, the render queue; floats are set, not read), a Shader
// is only a name, a Texture only a size and a mip bias.
//
// Plain rules kept here:
// - Colours and vectors share one table (as in Unity: SetVector then GetColor reads the same value).
// - A property never set reads as: colour white, texture null, offset (0,0), scale (1,1).
// - HasProperty(name) is true for "_Color" and "_MainTex" (the common ones every material has),
//   and for any property set on this material or on the material it was copied from.
// - renderQueue starts at 2000 (the geometry queue) and is plain state.
// - Object.Instantiate(material) makes a shallow copy; the copy notices that its tables still
//   belong to the original and takes its own copies before it reads or writes them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        HashSet<string> declared = new HashSet<string>();
        Shader shaderValue;
        int queue = 2000;
        Material stateOf;     // the material these tables were made for; another one after a shallow copy
        Renderer owner;       // the renderer this material is the own instance of, if any

        public Material(Shader shader)
        {
            name = "";
            shaderValue = shader;
            stateOf = this;
        }

        public Material(Material source)
        {
            name = source == null ? "" : source.name;
            stateOf = this;
            if (source == null) return;
            source.Own();
            shaderValue = source.shaderValue;
            queue = source.queue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            declared = new HashSet<string>(source.declared);
        }

        // After Object.Instantiate's shallow copy the tables are still the original's.
        void Own()
        {
            if (ReferenceEquals(stateOf, this)) return;
            colors = new Dictionary<string, Color>(colors);
            floats = new Dictionary<string, float>(floats);
            textures = new Dictionary<string, Texture>(textures);
            offsets = new Dictionary<string, Vector2>(offsets);
            scales = new Dictionary<string, Vector2>(scales);
            declared = new HashSet<string>(declared);
            owner = null;
            stateOf = this;
        }

        internal bool IsInstanceOf(Renderer renderer) { Own(); return owner != null && ReferenceEquals(owner, renderer); }
        internal void SetInstanceOf(Renderer renderer) { Own(); owner = renderer; }

        public Shader shader { get { return shaderValue; } set { shaderValue = value; } }
        public int renderQueue { get { return queue; } set { queue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Offset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale
        {
            get { Own(); return scales.TryGetValue("_MainTex", out Vector2 s) ? s : Vector2.one; }
            set { Own(); scales["_MainTex"] = value; declared.Add("_MainTex"); }
        }

        public bool HasProperty(string propertyName)
        {
            Own();
            return propertyName == "_Color" || propertyName == "_MainTex" || declared.Contains(propertyName);
        }

        public Color GetColor(string propertyName) { Own(); return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
        public void SetColor(string propertyName, Color value) { Own(); colors[propertyName] = value; declared.Add(propertyName); }
        public void SetVector(string propertyName, Vector4 value) { SetColor(propertyName, value); }

        public void SetFloat(string propertyName, float value) { Own(); floats[propertyName] = value; declared.Add(propertyName); }

        public Texture GetTexture(string propertyName) { Own(); return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTexture(string propertyName, Texture value) { Own(); textures[propertyName] = value; declared.Add(propertyName); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { Own(); offsets[propertyName] = offset; declared.Add(propertyName); }

        Vector2 Offset(string propertyName) { Own(); return offsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader(string shaderName) { name = shaderName; }

        // Every name is found: the same Shader object for the same name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!byName.TryGetValue(name, out Shader s)) byName[name] = s = new Shader(name);
            return s;
        }

        public static void WarmupAllShaders() { }
    }

    public class Texture : Object
    {
        // Unity makes textures from assets (or through Texture2D); the host makes blank ones here.
        public Texture() { name = ""; }

        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
        public float mipMapBias { get; set; }
    }
}
