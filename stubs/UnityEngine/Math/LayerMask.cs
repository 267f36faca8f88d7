// Stand-in for UnityEngine's LayerMask (Unity engine, not available here): layer names registered by the host, masks as ints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int m_Mask;

        // Unity's built-in layers; the host adds the project's own with SetLayerName.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        // Host-facing: name layer 0..31.
        public static void SetLayerName(int layer, string name) { if (layer >= 0 && layer < 32) names[layer] = name; }
        // Host-facing: give a name the first free user layer (8+) unless it exists; returns its index or -1.
        public static int RegisterLayer(string name)
        {
            int existing = NameToLayer(name); if (existing >= 0) return existing;
            for (int i = 8; i < 32; i++) if (names[i] == null) { names[i] = name; return i; }
            return -1;
        }

        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
            return -1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? (names[layer] ?? "") : ""; }
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException("layerNames");
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l != -1) m |= 1 << l; }
            return m;
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
        public override string ToString() { return m_Mask.ToString(); }
    }
}
