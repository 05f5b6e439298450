// Stand-in for UnityEngine.AI.NavMesh and NavMeshHit (Unity engine): a flat world with nothing in the way.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        // The baked walkable area (host API, set by scene code; null: everywhere). A path to a point outside it is partial.
        public static Bounds? Area;

        internal static NavMeshPathStatus PathTo(Vector3 p) => Area is not Bounds a
            || (Mathf.Abs(p.x - a.center.x) <= a.extents.x && Mathf.Abs(p.z - a.center.z) <= a.extents.z)
            ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;

        // The walkable point nearest to p: where a partial path ends.
        internal static Vector3 Nearest(Vector3 p) => Area is not Bounds a ? p : new Vector3(
            Mathf.Clamp(p.x, a.min.x, a.max.x), p.y, Mathf.Clamp(p.z, a.min.z, a.max.z));

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { distance = Vector3.Distance(sourcePosition, targetPosition) };
            return false;
        }
    }

    public struct NavMeshHit
    {
        public bool hit { get; set; }
        public float distance { get; set; }
    }
}
