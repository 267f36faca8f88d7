// Stand-in for UnityEngine's Shader (Unity engine, not available here): named shaders and stable property ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>The same name always gives the same id, starting at 1.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out var id)) { id = ids.Count + 1; ids[name] = id; }
                return id;
            }
        }

        /// <summary>Every shader name is found; the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var shader)) { shader = new Shader { name = name }; shaders[name] = shader; }
            return shader;
        }

        public bool isSupported => true;
    }
}
