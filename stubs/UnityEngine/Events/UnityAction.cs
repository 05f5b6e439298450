// Stand-in for UnityEngine.Events.UnityAction delegates (Unity engine): callbacks of UnityEvent.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}
