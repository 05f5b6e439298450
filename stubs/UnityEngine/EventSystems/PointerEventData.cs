// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI): the data of a pointer event (carries nothing here).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
