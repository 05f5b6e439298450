// Stand-in for UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (Standard Assets): reads the Input stand-in's axes.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
    }
}
