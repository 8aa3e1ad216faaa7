// Stand-in for UnityEngine.Material, MaterialPropertyBlock and Shader (not Unity's code). Nothing is drawn: a material
// keeps its shader and its named properties (floats, colours, textures, texture offset/scale) so they can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A table of shader properties keyed by Shader.PropertyToID; shared by Material and MaterialPropertyBlock.</summary>
    internal sealed class PropertyTable : Dictionary<int, object>
    {
        public PropertyTable()
        {
        }

        public PropertyTable(PropertyTable other) : base(other)
        {
        }

        public T Get<T>(int id, T fallback)
        {
            object v;
            return TryGetValue(id, out v) && v is T ? (T)v : fallback;
        }

        public void CopyFrom(PropertyTable other)
        {
            foreach (KeyValuePair<int, object> kv in other)
            {
                this[kv.Key] = kv.Value;
            }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();

        /// <summary>Every shader is available here: Find returns one Shader object per name.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_found.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                s_found[name] = s;
            }
            return s;
        }

        /// <summary>A stable id per property name for the life of the process, as Unity's.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        internal static readonly int ColorId = Shader.PropertyToID("_Color");
        internal static readonly int MainTexId = Shader.PropertyToID("_MainTex");
        private const int GeometryQueue = 2000;

        private readonly PropertyTable _props = new PropertyTable();
        private int _renderQueue = -1;
        /// <summary>Instance id of the renderer that made this material as its own copy (Renderer.material); 0 for a shared one.</summary>
        internal int ownerRenderer;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _props.CopyFrom(source._props);
            _renderQueue = source._renderQueue;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Texture mainTexture
        {
            get { return _props.Get<Texture>(MainTexId, null); }
            set { _props[MainTexId] = value; }
        }

        /// <summary>-1 (the default) means the shader's queue, Geometry (2000) for every shader here.</summary>
        public int renderQueue
        {
            get { return _renderQueue >= 0 ? _renderQueue : GeometryQueue; }
            set { _renderQueue = value; }
        }

        /// <summary>True once the property has been set, or for _Color and _MainTex, which every shader here declares.</summary>
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return _props.ContainsKey(nameID) || nameID == ColorId || nameID == MainTexId; }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { _props[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return _props.Get(nameID, 0f); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { _props[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return _props.Get(nameID, nameID == ColorId ? Color.white : Color.clear); }

        public void SetTexture(string name, Texture value) { _props[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { return _props.Get<Texture>(Shader.PropertyToID(name), null); }

        // Offset and scale are kept as Unity keeps them: a "<name>_ST" vector (scale.x, scale.y, offset.x, offset.y).
        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            SetST(name, new Vector4(st.x, st.y, value.x, value.y));
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.z, st.w);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            SetST(name, new Vector4(value.x, value.y, st.z, st.w));
        }

        /// <summary>Copies every property value of mat (not its shader), as Unity does.</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            _props.CopyFrom(mat._props);
        }

        private Vector4 GetST(string name) { return _props.Get(Shader.PropertyToID(name + "_ST"), new Vector4(1f, 1f, 0f, 0f)); }
        private void SetST(string name, Vector4 st) { _props[Shader.PropertyToID(name + "_ST")] = st; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyTable props = new PropertyTable();

        public void Clear() { props.Clear(); }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { props[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return props.Get(nameID, 0f); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { props[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return props.Get(nameID, Color.clear); }
    }
}
