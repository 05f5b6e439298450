// Stand-in for UnityEngine.UI.Slider (Unity UI): a value, held to Unity's default range 0 to 1, that fires onValueChanged
// when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        private float _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get => _value;
            set { value = Mathf.Clamp01(value); if (value == _value) return; _value = value; onValueChanged.Invoke(value); }
        }
    }
}
