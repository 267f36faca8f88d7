// Stand-in for UnityEngine's Material and MaterialPropertyBlock (Unity engine, not available here): keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Shader property values by id; what a Set stored, a Get returns.</summary>
    internal class ShaderPropertyStore
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal T Get<T>(int id, T fallback) => values.TryGetValue(id, out var v) && v is T t ? t : fallback;

        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => values[id] = value;
        public float GetFloat(string name) => Get(Shader.PropertyToID(name), 0f);
        public float GetFloat(int id) => Get(id, 0f);
        /// <summary>
        /// Ints and floats are stored apart by their type here, so GetFloat after SetInt, or GetInt
        /// after SetFloat, gives the fallback 0. In Unity SetInt and GetInt go through a float
        /// property, so both pairs share one value.
        /// </summary>
        public void SetInt(string name, int value) => values[Shader.PropertyToID(name)] = value;
        public void SetInt(int id, int value) => values[id] = value;
        public void SetInteger(string name, int value) => values[Shader.PropertyToID(name)] = value;
        public void SetInteger(int id, int value) => values[id] = value;
        public int GetInt(string name) => Get(Shader.PropertyToID(name), 0);
        public int GetInt(int id) => Get(id, 0);
        public int GetInteger(int id) => Get(id, 0);
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => values[id] = value;
        public Color GetColor(string name) => Get(Shader.PropertyToID(name), new Color(0, 0, 0, 0));
        public Color GetColor(int id) => Get(id, new Color(0, 0, 0, 0));
        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => values[id] = value;
        public Vector4 GetVector(string name) => Get(Shader.PropertyToID(name), Vector4.zero);
        public Vector4 GetVector(int id) => Get(id, Vector4.zero);
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => values[id] = value;
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name), null);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public void SetBuffer(string name, ComputeBuffer value) => values[Shader.PropertyToID(name)] = value;
        public void SetBuffer(int id, ComputeBuffer value) => values[id] = value;
        public void SetBuffer(string name, GraphicsBuffer value) => values[Shader.PropertyToID(name)] = value;
        public void SetBuffer(int id, GraphicsBuffer value) => values[id] = value;
        /// <summary>The ComputeBuffer or GraphicsBuffer last set under the id, or null.</summary>
        public object GetBuffer(int id) => Get<object>(id, null) is var b && (b is ComputeBuffer || b is GraphicsBuffer) ? b : null;
        public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int id) => values.ContainsKey(id);
    }

    public class MaterialPropertyBlock
    {
        internal readonly ShaderPropertyStore properties = new ShaderPropertyStore();
        public bool isEmpty => properties.values.Count == 0;
        public void Clear() => properties.values.Clear();
        public void SetFloat(string name, float value) => properties.SetFloat(name, value);
        public void SetFloat(int id, float value) => properties.SetFloat(id, value);
        public float GetFloat(string name) => properties.GetFloat(name);
        public float GetFloat(int id) => properties.GetFloat(id);
        public void SetInt(int id, int value) => properties.SetInt(id, value);
        public void SetInteger(int id, int value) => properties.SetInteger(id, value);
        public int GetInt(int id) => properties.GetInt(id);
        public int GetInteger(int id) => properties.GetInteger(id);
        public void SetColor(string name, Color value) => properties.SetColor(name, value);
        public void SetColor(int id, Color value) => properties.SetColor(id, value);
        public Color GetColor(string name) => properties.GetColor(name);
        public Color GetColor(int id) => properties.GetColor(id);
        public void SetVector(string name, Vector4 value) => properties.SetVector(name, value);
        public void SetVector(int id, Vector4 value) => properties.SetVector(id, value);
        public Vector4 GetVector(int id) => properties.GetVector(id);
        public void SetTexture(string name, Texture value) => properties.SetTexture(name, value);
        public void SetTexture(int id, Texture value) => properties.SetTexture(id, value);
        public Texture GetTexture(string name) => properties.GetTexture(name);
        public Texture GetTexture(int id) => properties.GetTexture(id);
        public void SetBuffer(int id, ComputeBuffer value) => properties.SetBuffer(id, value);
        public void SetBuffer(int id, GraphicsBuffer value) => properties.SetBuffer(id, value);
        public object GetBuffer(int id) => properties.GetBuffer(id);
        public bool HasProperty(int id) => properties.HasProperty(id);
    }

    public class Material : Object
    {
        internal readonly ShaderPropertyStore properties = new ShaderPropertyStore();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader;
        /// <summary>
        /// This is a fixed 2000 here. Unity's getter returns the shader's own queue unless a queue
        /// was set on the material.
        /// </summary>
        public int renderQueue = 2000;
        public bool enableInstancing;

        /// <summary>A material made from a shader starts with its main colour white.</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
            // Unity takes every property's starting value from the shader's defaults; this stub
            // fills in only _Color.
            color = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            enableInstancing = source.enableInstancing;
            foreach (var kv in source.properties.values) properties.values[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }

        /// <summary>
        /// This is always _Color here. Unity uses the shader property tagged [MainColor] when the
        /// shader has one, and falls back to _Color otherwise.
        /// </summary>
        public Color color { get => properties.GetColor("_Color"); set => properties.SetColor("_Color", value); }
        public Texture mainTexture { get => properties.GetTexture("_MainTex"); set => properties.SetTexture("_MainTex", value); }

        public string[] shaderKeywords { get { var a = new string[keywords.Count]; keywords.CopyTo(a); return a; } set { keywords.Clear(); keywords.UnionWith(value); } }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void SetFloat(string name, float value) => properties.SetFloat(name, value);
        public void SetFloat(int id, float value) => properties.SetFloat(id, value);
        public float GetFloat(string name) => properties.GetFloat(name);
        public float GetFloat(int id) => properties.GetFloat(id);
        public void SetInt(string name, int value) => properties.SetInt(name, value);
        public void SetInt(int id, int value) => properties.SetInt(id, value);
        public void SetInteger(int id, int value) => properties.SetInteger(id, value);
        public int GetInt(string name) => properties.GetInt(name);
        public void SetColor(string name, Color value) => properties.SetColor(name, value);
        public void SetColor(int id, Color value) => properties.SetColor(id, value);
        public Color GetColor(string name) => properties.GetColor(name);
        public Color GetColor(int id) => properties.GetColor(id);
        public void SetVector(string name, Vector4 value) => properties.SetVector(name, value);
        public void SetVector(int id, Vector4 value) => properties.SetVector(id, value);
        public Vector4 GetVector(string name) => properties.GetVector(name);
        public Vector4 GetVector(int id) => properties.GetVector(id);
        public void SetTexture(string name, Texture value) => properties.SetTexture(name, value);
        public void SetTexture(int id, Texture value) => properties.SetTexture(id, value);
        public Texture GetTexture(string name) => properties.GetTexture(name);
        public Texture GetTexture(int id) => properties.GetTexture(id);
        public void SetBuffer(string name, ComputeBuffer value) => properties.SetBuffer(name, value);
        public void SetBuffer(int id, ComputeBuffer value) => properties.SetBuffer(id, value);
        public void SetBuffer(int id, GraphicsBuffer value) => properties.SetBuffer(id, value);
        /// <summary>
        /// Unity answers from the shader's property list. Here only a property already set on this
        /// material, or copied from a source material, counts, so a shader property never set gives
        /// false.
        /// </summary>
        public bool HasProperty(string name) => properties.HasProperty(name);
        public bool HasProperty(int id) => properties.HasProperty(id);

        /// <summary>A texture's offset is kept, as in Unity, in the zw of its "_ST" vector (xy is the scale, 1 by default).</summary>
        public void SetTextureOffset(string name, Vector2 value)
        {
            var st = properties.Get(Shader.PropertyToID(name + "_ST"), new Vector4(1, 1, 0, 0));
            properties.SetVector(name + "_ST", new Vector4(st.x, st.y, value.x, value.y));
        }

        public Vector2 GetTextureOffset(string name)
        {
            var st = properties.Get(Shader.PropertyToID(name + "_ST"), new Vector4(1, 1, 0, 0));
            return new Vector2(st.z, st.w);
        }
    }
}
