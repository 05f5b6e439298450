// Stand-in for UnityEngine.UI.Text (Unity UI): prints "[object name] text" once when a frame is drawn (OnGUI, the frame's
// last phase) if its text changed on screen or came on screen (the screen stand-in).
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string _text = "", _shown = "";
        public string text { get => _text; set => _text = value; }
        // Read as drawn: a text set while hidden, or while a scene builds, is read when it comes on screen.
        void OnGUI() { if (_text != _shown) Console.WriteLine($"[{gameObject.name}] {_shown = _text}"); }
        void OnDisable() => _shown = "";
    }
}
