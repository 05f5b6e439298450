// Stand-in for UnityEngine.AI.NavMesh and NavMeshHit (Unity engine): a flat world with nothing in the way.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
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
