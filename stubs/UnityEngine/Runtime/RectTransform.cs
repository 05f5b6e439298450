// Stand-in for UnityEngine.RectTransform (Unity engine): a UI element's transform with its size and anchored position.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
