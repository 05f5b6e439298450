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
