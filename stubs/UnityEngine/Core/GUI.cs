// Stand-in for UnityEngine.GUI, GUIStyle and GUIStyleState (Unity engine, immediate-mode GUI): nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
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
