// Stand-in for UnityEngine.AI.NavMeshPath and NavMeshPathStatus (Unity engine): a path is complete within the walkable area.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; }
    }
}
