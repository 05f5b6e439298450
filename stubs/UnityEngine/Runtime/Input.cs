// Stand-in for UnityEngine.Input (Unity engine): keys held and axis values, fed one frame at a time by the host (SetFrame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> held = new(), before = new(), next = new();
        static Dictionary<string, float> axes = new(), nextAxes = new();

        // Host API: what is held, and the axes, during the next frame (axes not named read 0).
        public static void SetFrame(IEnumerable<KeyCode> held, IDictionary<string, float> axes)
        {
            next = held == null ? new() : new(held);
            nextAxes = axes == null ? new() : new(axes);
        }

        internal static void Advance()
        {
            (before, held, axes) = (held, next, nextAxes);
            (next, nextAxes) = (new(), new());
        }

        internal static void Clear() => (held, before, next, axes, nextAxes) = (new(), new(), new(), new(), new());

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
    }
}
