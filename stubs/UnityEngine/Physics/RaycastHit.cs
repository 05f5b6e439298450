// Stand-in for UnityEngine.RaycastHit (Unity engine): what Physics.Raycast reports.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Collider c, Vector3 p, Vector3 n, float d) { collider = c; point = p; normal = n; distance = d; }
        public Collider collider { get; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// Unity gives the rigidbody's transform first; this stub always gives the collider's.
        /// </summary>
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }
}
