// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume (post-processing stack v2): a weighted profile.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
        private PostProcessProfile _profile;
        public PostProcessProfile profile
        {
            get => _profile ? _profile : _profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            set => _profile = value;
        }
    }
}
