// Stand-in for the Unity engine's Screen: a phone screen in portrait, 1080 x 1920 pixels at 326 dpi.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 326f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }
}
