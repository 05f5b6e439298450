// Stand-in for UnityEngine.RenderTexture (Unity engine): a camera target; nothing is drawn into it.
namespace UnityEngine
{
    public class RenderTexture : Object
    {
        public static RenderTexture active { get; set; }
        public int width { get; }
        public int height { get; }
        public int depth { get; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }
}
