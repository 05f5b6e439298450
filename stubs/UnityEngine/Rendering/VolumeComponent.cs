// Stand-in for UnityEngine.Experimental.Rendering.VolumeComponent (SRP core): a settings block of a volume profile.
namespace UnityEngine.Experimental.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }
}
