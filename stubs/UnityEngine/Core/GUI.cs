// Stand-in for UnityEngine.GUI, GUIStyle and GUIStyleState (Unity engine, immediate-mode GUI): nothing is drawn; a
// label's text is printed when the text at its place changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly Dictionary<Rect, string> shown = new Dictionary<Rect, string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (shown.TryGetValue(position, out var last) && last == text) return;
            shown[position] = text;
            Console.WriteLine($"[GUI] {text}");
        }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
