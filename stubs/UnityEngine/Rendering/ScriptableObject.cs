// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object outside any GameObject (rendering settings).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T));
    }
}
