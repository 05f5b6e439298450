// Stand-in for TMPro.TMP_Text (TextMesh Pro): prints "[object name] text" when its text changes on screen or comes on screen (the screen stand-in).
using System;
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        private string _text = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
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
