// Stand-in for the UnityEngine inspector and script attributes (Unity engine); only RequireComponent and
// RuntimeInitializeOnLoadMethod carry data the engine stand-in reads.
using System;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    /// <summary>
    /// These inspector attributes drop their constructor arguments, unlike Unity, where
    /// HeaderAttribute, TooltipAttribute and RangeAttribute keep them in public fields (header,
    /// tooltip, min and max).
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class TextAreaAttribute : Attribute { }
    public class ColorUsageAttribute : Attribute { public ColorUsageAttribute(bool showAlpha, bool hdr) { } }
    public class ExecuteInEditMode : Attribute { }
    public class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t0, Type t1 = null, Type t2 = null) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad) => this.loadType = loadType;
    }
}
