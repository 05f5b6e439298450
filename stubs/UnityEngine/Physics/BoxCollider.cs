// Stand-in for UnityEngine.BoxCollider (Unity engine): a box (center, size) in local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Half => size * 0.5f;
    }
}
