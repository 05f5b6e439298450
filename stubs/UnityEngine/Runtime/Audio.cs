// Stand-in for UnityEngine.AudioSource and AudioListener (Unity engine): clip, volume and playing state; no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
