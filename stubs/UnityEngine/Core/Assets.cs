// Stand-in for the UnityEngine asset types the scripts only hold references to (Unity engine): Sprite, AudioClip, AnimationClip.
namespace UnityEngine
{
    public sealed class Sprite : Object { }
    public sealed class AudioClip : Object { }
    public sealed class AnimationClip : Object { }
}
