// Stand-in for Unity's LayerMask: layer names registered by the host (Player.RegisterLayer).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Lacks Unity's built-in TransparentFX and Water layers unless registered.
        /// </summary>
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string> { [0] = "Default", [2] = "Ignore Raycast", [5] = "UI" };

        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
                foreach (var kv in names) if (kv.Value == n) m |= 1 << kv.Key;
            return m;
        }
    }
}
