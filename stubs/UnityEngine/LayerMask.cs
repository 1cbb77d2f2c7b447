// Stand-in for the Unity engine: LayerMask, a 32-bit layer bit mask; only Unity's built-in layer names are known.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        static readonly string[] s_BuiltinNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_BuiltinNames.Length ? s_BuiltinNames[layer] : "";
        }

        // -1 for a name that is not a layer.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_BuiltinNames.Length; i++)
                if (s_BuiltinNames[i] == layerName) return i;
            return -1;
        }

        // Bits of the named layers; unknown names add nothing.
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
