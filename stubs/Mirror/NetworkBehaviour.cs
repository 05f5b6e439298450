// Stand-in for Mirror.NetworkBehaviour (Mirror networking): local play only, so this is the local player, server and client.
namespace Mirror
{
    public class NetworkBehaviour : UnityEngine.MonoBehaviour
    {
        public bool isLocalPlayer => true;
        public bool isServer => true;
        public bool isClient => true;
    }
}
