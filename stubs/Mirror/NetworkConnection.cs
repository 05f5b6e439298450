// Stand-in for Mirror.NetworkConnection (Mirror networking): a client connection (none exist in local play).
namespace Mirror
{
    public class NetworkConnection
    {
    }
}
