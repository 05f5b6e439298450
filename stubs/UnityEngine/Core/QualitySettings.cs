// Stand-in for UnityEngine.QualitySettings and ShadowQuality (Unity engine): graphics settings holders.
namespace UnityEngine
{
    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float lodBias { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }
}
