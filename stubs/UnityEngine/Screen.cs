// Stand-in for Unity's Screen, ScreenOrientation and SleepTimeout: the host sets the size; the scripts set orientation
// and sleep options, which have no effect here.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        AutoRotation
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        // The screen's density is unknown here, which Unity reports as 0.
        public static float dpi => 0f;

        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        // Seconds before the screen dims, or one of SleepTimeout's values.
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void SetSize(int w, int h)
        {
            width = w;
            height = h;
        }
    }
}
