// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity UI): receives clicks (the host's `click NAME`).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
