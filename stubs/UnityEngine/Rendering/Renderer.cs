// Stand-in for the Unity engine's Renderer, MeshRenderer and SkinnedMeshRenderer. Nothing is
// drawn, culled or skinned: a renderer keeps its enabled flag and its material slots, and a
// skinned one its bones and mesh, as plain state the code reads back. isVisible is true while the
// renderer is enabled and its object active (no camera is asked).
//
// Materials follow Unity's rule: reading .material (or .materials) gives the renderer its own
// copy ("<name> (Instance)") of a material it does not already own, and keeps that copy in the
// slot; .sharedMaterial(s) read and write the slots as they are. A renderer with no material
// gets a default one ("Default-Material", its own) the first time any of them is read. A copy
// made by Instantiate shares the original's materials until it reads .material, which then
// makes its own copy, because the instance still belongs to the original renderer.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool enabledValue = true;
        Material[] slots = new Material[0];

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isVisible { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }

        void EnsureMaterial()
        {
            if (slots.Length > 0 && !ReferenceEquals(slots[0], null)) return;
            var m = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            m.SetInstanceOf(this);
            if (slots.Length == 0) slots = new Material[1];
            slots[0] = m;
        }

        Material Instance(int index)
        {
            Material m = slots[index];
            if (ReferenceEquals(m, null) || m.IsInstanceOf(this)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            copy.SetInstanceOf(this);
            slots[index] = copy;
            return copy;
        }

        public Material material
        {
            get { EnsureMaterial(); return Instance(0); }
            set { SetSlot0(value); }
        }

        public Material sharedMaterial
        {
            get { EnsureMaterial(); return slots[0]; }
            set { SetSlot0(value); }
        }

        void SetSlot0(Material value)
        {
            if (slots.Length == 0) slots = new Material[1];
            slots[0] = value;
        }

        public Material[] materials
        {
            get
            {
                EnsureMaterial();
                var result = new Material[slots.Length];
                for (int i = 0; i < slots.Length; i++) result[i] = Instance(i);
                return result;
            }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] sharedMaterials
        {
            get { EnsureMaterial(); return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] boneList = new Transform[0];

        // Copies in and out, as Unity does.
        public Transform[] bones
        {
            get { return (Transform[])boneList.Clone(); }
            set { boneList = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        public Mesh sharedMesh { get; set; }
    }
}
