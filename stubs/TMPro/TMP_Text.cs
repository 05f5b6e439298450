// Stand-in for TMPro.TMP_Text (TextMesh Pro): prints "[object name] text" once when a frame is drawn (OnGUI, the frame's
// last phase) if its text changed on screen or came on screen (the screen stand-in).
using System;
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        private string _text = "", _shown = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public string text { get => _text; set => _text = value; }
        // Read as drawn: a text set while hidden, or while a scene builds, is read when it comes on screen.
        void OnGUI() { if (_text != _shown) Console.WriteLine($"[{gameObject.name}] {_shown = _text}"); }
        void OnDisable() => _shown = "";
    }
}
