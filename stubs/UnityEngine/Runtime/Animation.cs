// Stand-in for UnityEngine.Animation (Unity engine): the legacy animation component; holds its clip, plays nothing.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool Play() => clip;
    }
}
