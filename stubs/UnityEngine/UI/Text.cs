// Stand-in for UnityEngine.UI.Text (Unity UI): prints "[object name] text" when its text changes (the screen stand-in).
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string _text = "";
        public string text
        {
            get => _text;
            set { if (value == _text) return; _text = value; Console.WriteLine($"[{gameObject.name}] {value}"); }
        }
    }
}
