// Stand-in for DiscordController (Discord Rich Presence asset): the presence service's component, plain here.
public class DiscordController : UnityEngine.MonoBehaviour
{
}
