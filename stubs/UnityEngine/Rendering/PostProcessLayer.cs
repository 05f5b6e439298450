// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessLayer (post-processing stack v2): the camera's
// anti-aliasing mode; nothing rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, TemporalAntialiasing }
        public Antialiasing antialiasingMode;
    }
}
