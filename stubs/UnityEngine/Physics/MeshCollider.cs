// Stand-in for UnityEngine.MeshCollider (Unity engine): no mesh here; acts as a box with (non-Unity) center and size.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Half => size * 0.5f;
    }
}
