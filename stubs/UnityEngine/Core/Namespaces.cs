// Stand-in for the namespaces UnityEngine.Rendering and UnityEngine.Experimental.GlobalIllumination (Unity engine),
// which the scripts import but use nothing from: one internal placeholder type keeps each namespace in the assembly.
namespace UnityEngine.Rendering { internal class NamespacePlaceholder { } }
namespace UnityEngine.Experimental.GlobalIllumination { internal class NamespacePlaceholder { } }
