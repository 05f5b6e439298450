// Stand-in for UnityEngine.Projector (Unity engine): holds the material it would project.
namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
    }
}
