// Stand-in for Unity's LayerMask. The project's layer names are engine settings and are not here: Unity's built-in
// layers keep their numbers and each other name gets the next free layer from 8 on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                if (!layers.TryGetValue(layerName, out int layer))
                {
                    layer = 8 + layers.Count - 5;
                    if (layer > 31) return -1;
                    layers[layerName] = layer;
                }
                return layer;
            }
        }
    }
}
