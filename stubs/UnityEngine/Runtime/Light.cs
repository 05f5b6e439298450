// Stand-in for UnityEngine.Light (Unity engine): a light's intensity; lights nothing.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }
}
