// Stand-in for UnityEngine.UI.Selectable (Unity UI): base of the interactive UI controls; holds their colors.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public ColorBlock colors { get; set; }
    }
}
