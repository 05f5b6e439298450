// Stand-in for UnityEngine.UI.Text (Unity UI): prints "[object name] text" when its text changes on screen or comes on screen (the screen stand-in).
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string _text = "";
        public string text
        {
            get => _text;
            set { if (value == _text) return; _text = value; if (enabled && gameObject.activeInHierarchy) Show(); }
        }
        // Text that comes on screen is read too.
        void OnEnable() { if (_text != "") Show(); }
        void Show() => Console.WriteLine($"[{gameObject.name}] {_text}");
    }
}
