// Stand-in for Unity's Material and Shader globals: keeps colours, numbers, vectors, matrices and textures by property name; no shading.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Material : Object
    {
        // Values by kind and property name. The dictionary is never changed in place (arrays go in and out as
        // copies), so a copy of the material can share it safely.
        ImmutableDictionary<string, object> properties = ImmutableDictionary<string, object>.Empty;

        internal Material() { }

        /// <summary>A new material with the source's values (blank when source is null).</summary>
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            renderQueue = source.renderQueue;
            properties = source.properties;
        }

        T Get<T>(string kind, string name, T fallback)
        {
            return properties.TryGetValue(kind + name, out object v) ? (v is Array a ? (T)a.Clone() : (T)v) : fallback;
        }

        void Set(string kind, string name, object value)
        {
            properties = properties.SetItem(kind + name, value is Array a ? a.Clone() : value);
        }

        /// <summary>
        /// No shader is attached here, so renderQueue reads -1 until it is set, whereas Unity
        /// reports the shader's own queue when the material does not override it.
        /// </summary>
        public int renderQueue { get; set; } = -1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public Color GetColor(string name) => Get("color:", name, default(Color));
        public void SetColor(string name, Color value) => Set("color:", name, value);
        public Color[] GetColorArray(string name) => Get<Color[]>("colors:", name, null);
        public void SetColorArray(string name, Color[] values) => Set("colors:", name, values);

        // Integers are kept as floats, as shader properties are.
        public float GetFloat(string name) => Get("float:", name, 0f);
        public void SetFloat(string name, float value) => Set("float:", name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public float[] GetFloatArray(string name) => Get<float[]>("floats:", name, null);
        public void SetFloatArray(string name, float[] values) => Set("floats:", name, values);

        public Vector4 GetVector(string name) => Get("vector:", name, default(Vector4));
        public void SetVector(string name, Vector4 value) => Set("vector:", name, value);
        public Vector4[] GetVectorArray(string name) => Get<Vector4[]>("vectors:", name, null);
        public void SetVectorArray(string name, Vector4[] values) => Set("vectors:", name, values);

        public Matrix4x4 GetMatrix(string name) => Get("matrix:", name, default(Matrix4x4));
        public void SetMatrix(string name, Matrix4x4 value) => Set("matrix:", name, value);
        public Matrix4x4[] GetMatrixArray(string name) => Get<Matrix4x4[]>("matrices:", name, null);
        public void SetMatrixArray(string name, Matrix4x4[] values) => Set("matrices:", name, values);

        public Texture GetTexture(string name) => Get<Texture>("texture:", name, null);
        public void SetTexture(string name, Texture value) => Set("texture:", name, value);
        public Vector2 GetTextureOffset(string name) => Get("offset:", name, Vector2.zero);
        public void SetTextureOffset(string name, Vector2 value) => Set("offset:", name, value);
        public Vector2 GetTextureScale(string name) => Get("scale:", name, Vector2.one);
        public void SetTextureScale(string name, Vector2 value) => Set("scale:", name, value);
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        /// <summary>
        /// Global values are only stored in this stub and nothing reads them, unlike Unity, where
        /// shaders use them for properties a material does not set.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) => globalFloats[name] = value;
    }
}
