// Stand-in for Unity's on-screen keyboard: Open makes a keyboard that the host fills in (text, done)
// or cancels.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        NumbersAndPunctuation
    }

    public class TouchScreenKeyboard
    {
        // The last keyboard opened.
        internal static TouchScreenKeyboard current;

        // The host delivers typed text.
        public static bool isSupported => true;

        public string text { get; internal set; }
        public bool done { get; internal set; }
        public bool wasCanceled { get; internal set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection,
            bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            current = new TouchScreenKeyboard { text = text };
            return current;
        }
    }
}
