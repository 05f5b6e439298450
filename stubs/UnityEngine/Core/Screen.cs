// Stand-in for UnityEngine.Screen and FullScreenMode (Unity engine): a fixed list of resolutions and the chosen size.
namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, Windowed = 3 }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static Resolution[] resolutions => new[] { R(1280, 720), R(1366, 768), R(1600, 900), R(1920, 1080), R(2560, 1440) };
        static Resolution R(int w, int h) => new Resolution { width = w, height = h };
        /// <summary>
        /// Width and height change at once here, while in Unity the resolution switch happens only
        /// after the current frame finishes.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
}
