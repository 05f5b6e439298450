// Stand-in for UnityEngine.Experimental.Rendering.VolumeProfile (SRP core): a list of volume components.
using System.Collections.Generic;

namespace UnityEngine.Experimental.Rendering
{
    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var c in components) if (c is T t) { component = t; return true; }
            component = null;
            return false;
        }

        /// <summary>
        /// A second T is added here; Unity throws instead.
        /// </summary>
        public T Add<T>() where T : VolumeComponent
        {
            var c = CreateInstance<T>();
            components.Add(c);
            return c;
        }
    }
}
