// Stand-in for UnityEngine.Experimental.Rendering.VolumeParameter (SRP core): a setting value with its override flag;
// BoolParameter.
using System;

namespace UnityEngine.Experimental.Rendering
{
    [Serializable]
    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        public T value { get; set; }
        public void Override(T x) { overrideState = true; value = x; }
    }

    [Serializable] public class BoolParameter : VolumeParameter<bool> { }
}
