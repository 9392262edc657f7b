// Stand-in for Unity's Renderer and its kinds: keeps materials (a per-renderer instance on first access, as in Unity) and settings; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // The materials in the renderer's slots; always replaced, never changed in place, so copies may share the array.
        Material[] slots = Array.Empty<Material>();
        // The materials this renderer made or was given through material/materials; a copy of the renderer owns none.
        [NonSerialized] HashSet<Material> owned;

        HashSet<Material> Owned => owned ??= new HashSet<Material>(ReferenceEqualityComparer.Instance);

        public bool enabled { get; set; } = true;
        // No camera renders, so no renderer is seen.
        public bool isVisible => false;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial => slots.Length > 0 ? slots[0] : null;

        /// <summary>The first material, made this renderer's own copy on first access (a blank material if there is none).</summary>
        public Material material
        {
            get
            {
                if (slots.Length == 0 || slots[0] == null) material = new Material(null);
                return Instances()[0];
            }
            set
            {
                Material[] next = slots.Length == 0 ? new Material[1] : (Material[])slots.Clone();
                next[0] = value;
                slots = next;
                if (value != null) Owned.Add(value);
            }
        }

        /// <summary>A copy of the array of this renderer's own material copies.</summary>
        public Material[] materials
        {
            get { return (Material[])Instances().Clone(); }
            set
            {
                slots = value == null ? Array.Empty<Material>() : (Material[])value.Clone();
                foreach (Material m in slots) if (m != null) Owned.Add(m);
            }
        }

        Material[] Instances()
        {
            Material[] next = null;
            for (int i = 0; i < slots.Length; i++)
            {
                Material m = slots[i];
                if (m == null || Owned.Contains(m)) continue;
                next ??= (Material[])slots.Clone();
                next[i] = new Material(m) { name = m.name + " (Instance)" };
                Owned.Add(next[i]);
            }
            if (next != null) slots = next;
            return slots;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
        // No trail is drawn, so there are no points to clear.
        public void Clear() { }
    }
}
