// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUISkin, GUIContent, RectOffset).
// Nothing is drawn: each control adds a GUIRecord for the host to print, and the host's tap of the
// frame goes to the first control drawn under it. Rects are pixels from the top-left.
using System.Collections.Generic;

namespace UnityEngine
{
    // One drawn control (a SelectionGrid adds one per cell, value = the cell's index).
    public class GUIRecord
    {
        public string kind;
        public Rect rect;
        public string text;
        public float value;
        public float min;
        public float max;
        public string style;
        public Color color;
        public string texture;
    }

    public static class GUI
    {
        // Styles of the built-in skin, for the overloads without a style.
        private static readonly GUIStyle button = new GUIStyle { name = "button" };
        private static readonly GUIStyle textArea = new GUIStyle { name = "textarea" };

        private static Vector2? tap;

        internal static List<GUIRecord> records = new List<GUIRecord>();

        // Tints the backgrounds of the controls drawn after it is set.
        public static Color backgroundColor { get; set; } = Color.white;

        // Order among the scripts' OnGUI layers, lower in front; only kept, as taps go to the first control drawn.
        public static int depth { get; set; }

        // Starts a frame's drawing; tap is where the screen was tapped this frame, if it was.
        internal static void BeginFrame(Vector2? frameTap)
        {
            records.Clear();
            tap = frameTap;
        }

        private static GUIRecord Add(string kind, Rect rect, string text, GUIStyle style, Texture image)
        {
            GUIRecord record = new GUIRecord
            {
                kind = kind,
                rect = rect,
                text = text ?? string.Empty,
                style = style?.name,
                color = backgroundColor,
                texture = image?.name
            };
            records.Add(record);
            return record;
        }

        // True once, for the first control drawn over this frame's tap.
        private static bool TakeTap(Rect rect)
        {
            if (tap.HasValue && rect.Contains(tap.Value))
            {
                tap = null;
                return true;
            }
            return false;
        }

        // True in the frame the button is clicked.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Add("Button", position, text, style, null);
            return TakeTap(position);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Add("Button", position, null, style, image);
            return TakeTap(position);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Add("Label", position, text, style, null);
        }

        // Returns the edited text; no typing reaches it here, so the text comes back unchanged.
        public static string TextArea(Rect position, string text)
        {
            Add("TextArea", position, text, textArea, null);
            return text;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Add("DrawTexture", position, null, null, image);
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            return SelectionGrid(position, selected, texts, xCount, button);
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            GUIContent[] contents = new GUIContent[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                contents[i] = new GUIContent(texts[i]);
            }
            return SelectionGrid(position, selected, contents, xCount, style);
        }

        // Cells fill rows of xCount from the top-left; returns the clicked cell's index, else selected.
        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
        {
            int rows = (contents.Length + xCount - 1) / xCount;
            float w = position.width / xCount;
            float h = position.height / rows;
            int result = selected;
            for (int i = 0; i < contents.Length; i++)
            {
                Rect cell = new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h);
                Add("SelectionGrid", cell, contents[i].text, style, contents[i].image).value = i;
                if (TakeTap(cell))
                {
                    result = i;
                }
            }
            return result;
        }

        // A tap on the slider moves the value to the tapped spot between leftValue and rightValue.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue,
            GUIStyle slider, GUIStyle thumb)
        {
            GUIRecord record = Add("HorizontalSlider", position, null, slider, null);
            Vector2? point = tap;
            if (TakeTap(position))
            {
                value = leftValue + (rightValue - leftValue) * Mathf.Clamp01((point.Value.x - position.x) / position.width);
            }
            record.value = value;
            record.min = leftValue;
            record.max = rightValue;
            return value;
        }
    }

    // Space around a control (only the sides the scripts set).
    public class RectOffset
    {
        public int left;
        public int top;
    }

    // How a style looks in one state (only the normal state is used).
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public string name;
        public int fontSize;
        public float fixedWidth;
        public float fixedHeight;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset margin = new RectOffset();
    }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(Texture image)
        {
            this.image = image;
        }
    }

    // A named set of styles.
    public class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        internal GUISkin(string name, IEnumerable<string> styleNames)
        {
            this.name = name;
            foreach (string styleName in styleNames)
            {
                styles[styleName] = new GUIStyle { name = styleName };
            }
        }

        // The style, or null after logging an error.
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style = FindStyle(styleName);
            if (style == null)
            {
                Debug.Log("Unable to find style '" + styleName + "' in skin '" + name + "'");
            }
            return style;
        }

        // The style, or null.
        public GUIStyle FindStyle(string styleName)
        {
            styles.TryGetValue(styleName, out GUIStyle style);
            return style;
        }
    }
}
