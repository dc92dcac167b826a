// Small replacement for the sample assets' cross-platform input manager: it keeps each virtual
// axis's value by name.
using System.Collections.Generic;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0; }
    }
}
