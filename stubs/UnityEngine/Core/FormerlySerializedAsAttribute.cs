// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): an inspector rename mark.
using System;

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
