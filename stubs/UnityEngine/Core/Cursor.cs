// Stand-in for UnityEngine.Cursor and CursorLockMode (Unity engine): the mouse cursor's state.
namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
