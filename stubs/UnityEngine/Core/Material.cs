// Stand-in for UnityEngine.Material (Unity engine): shader properties are accepted and not rendered.
namespace UnityEngine
{
    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
        public void SetColor(int nameID, Color value) { }
    }
}
