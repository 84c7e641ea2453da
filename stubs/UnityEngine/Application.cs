// Stand-in for Unity's Application, Debug and Time: messages go through Host.Output; game time advances 1/30 s a
// frame as the Host runs frames.
namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested;

        public static string dataPath { get; internal set; }

        // The Host ends the run after the current frame (OnApplicationQuit, then PlayerPrefs.Save).
        public static void Quit() => quitRequested = true;

        public static void OpenURL(string url) => Host.Output("OpenURL: " + url);
    }

    public static class Debug
    {
        // As in the Unity editor, where the scripts' debug logging is on.
        public static bool isDebugBuild => true;

        public static void Log(object message) => Host.Output(message == null ? "Null" : message.ToString());
    }

    public static class Time
    {
        internal static int frame;
        internal static double now => frame / 30.0;

        public static float deltaTime => 1f / 30f;
    }
}
