// Stand-in for UnityEngine.Experimental.Rendering.Volume (SRP core): holds a volume profile; nothing rendered.
namespace UnityEngine.Experimental.Rendering
{
    public class Volume : MonoBehaviour
    {
        private VolumeProfile _profile;
        public VolumeProfile profile
        {
            get => _profile ? _profile : _profile = ScriptableObject.CreateInstance<VolumeProfile>();
            set => _profile = value;
        }
    }
}
