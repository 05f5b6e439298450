// Stand-in for UnityEngine.UI.Dropdown (Unity UI): options and a selected index (clamped to the options, ignored while
// there are none, as Unity does) that fires onValueChanged when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        private int _value;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public int value
        {
            get => _value;
            set
            {
                if (value == _value || options.Count == 0) return;
                _value = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(_value);
            }
        }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }
    }
}
