/*
 * Draws Unity immediate-mode GUI controls (buttons, labels, grids, radio buttons, sliders, an HSB
 * colour picker) with styles taken from one GUISkin loaded in the static constructor. The styles
 * are cached in an array indexed by the STYLE enum, and their font and control sizes are
 * recalculated from Screen.height whenever the screen-resize event fires. The language setting
 * picks the Russian or English texts for the confirm dialog and the colour picker. Layout sizes
 * are given in percent and turned into pixels by GetAbsoluteRect. Every widget reads the cached
 * style array, so the static constructor must have filled it before any drawing method runs.
 */
using System;
using UnityEngine;

public class MyGUI {

    /// <summary>
    /// Each value is an index into the style cache and into styleName, so the enum order and the
    /// styleName order must match entry for entry: 16 members for 16 names.
    /// </summary>
    private enum STYLE {
        BUTTON = 0,
        SPACE = 1,
        COLORED = 2,
        SLIDER_DIGIT = 3,
        SLIDER_DIGIT_2 = 4,
        SLIDER = 5,
        SLIDER_THUMB = 6,
        ICON = 7,
        TEXT_RIGHT = 8, // ---------------|
        TEXT_LEFT = 9, // ----------------| Have same font size.
        RADIO = 10,
        SELECT_ONE = 11,
        REMINDER = 12,
        SLIDER_PLUS = 13,
        SLIDER_MINUS = 14,
        IMG_BTN = 15
    }

    // Unmodifiable, initialized once
    private static readonly string[] styleName = { "Button", "Space", "Colored", "SliderDigit", "SliderDigit2", "Slider", "SliderThumb", "Icon", "TextRight", "TextLeft", "Radio", "SelectOne", "Reminder", "SliderPlus", "SliderMinus", "ImgBtnStyle_" };

    // Style cache.
    private static readonly GUIStyle []style;

    // Relatives.
    public const float relBackBtnSize = 12.5f; // percent
    /// <summary>
    /// The percent constants are shares of the parent rect, turned into pixels by GetAbsoluteSize
    /// or GetAbsoluteRect: 12.5 percent of a 600 px high screen is 75 px.
    /// </summary>
    public const float relBtnHeight = 12.5f; // percent
    public const float relBtnWidth = 25.0f; // percent
    public const float relOffset = 3.125f; // percent

    public const float relDialogBtnWidth = relBtnWidth; // percent
    private const float relDialogOffset = 3 * relOffset + relBtnHeight;
    /// <summary>
    /// Confirm dialog strip in percent: x 25, y 100 - 12.5 - 3.125 = 84.375, width 3 * 25 - 3.125 =
    /// 71.875, height 12.5, so it sits one offset above the bottom edge.
    /// </summary>
    private static readonly Rect relDialogRect = new Rect(relBtnWidth, 100f - relBtnHeight - relOffset, 3 * relDialogBtnWidth - relOffset, relBtnHeight);
    /// <summary>
    /// Pixel version of relDialogRect, set by ResizeDialog: on an 800x600 screen it is (200,
    /// 506.25, 575, 75).
    /// </summary>
    private static Rect absDialogRect;

    // Some default texts are  used to simplify GUI code.
    private static readonly string[] dialogTextEn = new string[] { "Reset", "OK", "Cancel" };
    private static readonly string[] dialogTextRu = new string[] { "По умолчанию", "ОК", "Отмена" };
    /// <summary>
    /// Points at dialogTextRu or dialogTextEn, chosen by OnSettingsChanged; both hold three
    /// entries, which matches the three columns in ConfirmDialog.
    /// </summary>
    private static string[] dialogText;

    // Radio.
    private static Texture2D radioOn;
    /// <summary>
    /// Background textures swapped onto the RADIO style to show the checked or unchecked state.
    /// </summary>
    private static Texture2D radioOff;
    /// <summary>
    /// Screen height is divided by this to get the radio box size: 1080 / 15 = 72 px.
    /// </summary>
    private const float radioRatio = 15f;
    /// <summary>
    /// NaN never equals any height, so the first ResizeRadio call always runs; the same holds for
    /// the slider and font heights below.
    /// </summary>
    private static float prevScreenHeight_ResizeRadio = Single.NaN;

    // Slider.
    private const float sliderRatio = 15f;
    private static float prevScreenHeight_ResizeSlider = Single.NaN;

    // Fonts.
    private const float fontRatio = 30f;
    /// <summary>
    /// Font size is screen height / 30: 1080 px gives 36, 600 px gives 20.
    /// </summary>
    private static float prevScreenHeight_ResizeFont = Single.NaN;

    // RealTime scale.
    private static readonly string[] format = new string[] { "F0", "F1", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10", "F11", "F12", "F13", "F14", "F15" };
    /// <summary>
    /// Format used by GetFormatString when digits falls outside its index check; the format array
    /// maps index n to "Fn" for 0 to 15 decimal places.
    /// </summary>
    private const string defaultFormat = "F";

    // HSBColorPicker.
    private static readonly string[] hsbTextRu = new string[] { "Тон:", "Насыщенность:", "Яркость:", "Прозрачность:" };
    private static readonly string[] hsbTextEn = new string[] { "Hue:", "Saturation:", "Brightness:", "Transparency:" };
    /// <summary>
    /// Value HSBColorSelector returns on invalid arguments; it is built from black.
    /// </summary>
    private static readonly HSBColor INVALID_COLOR = HSBColor.FromColor(Color.black);

    
    /// <summary>
    /// Loads the skin, then looks up every style by name into the cache; on a missing skin or style
    /// it calls Main.Terminate and returns, so the textures, event handlers and initial sizing
    /// below are never set up.
    /// </summary>
    static MyGUI() {
        GUISkin skin = Resources.Load<GUISkin>("GUISkins/DefaultGUISkin");
        if (skin == null) {
            Main.Terminate("ERROR: GUISkin 'GUISkins/DefaultGUISkin' not found.");
            return;
        } else {
            MyGUI.style = new GUIStyle[MyGUI.styleName.Length];
            if (MyGUI.style == null) {
                Main.Terminate("ERROR: Out of memory.");
                return;
            } else {
                for (int n = 0; n < MyGUI.style.Length; n++) {
                    MyGUI.style[n] = skin.FindStyle(MyGUI.styleName[n]);
                    if (MyGUI.style[n] == null) {
                        Main.Terminate("ERROR: Style '" + MyGUI.styleName[n] + "' not exist.");
                        return;
                    }
                }
            }
        }
        // Missing radio textures are logged and replaced with Unity's plain white and black
        // textures, so RadioButtonRight and RadioButtonLeft still have a background to swap in.
        MyGUI.radioOn = Resources.Load<Texture2D>("Textures/toggleOn");
        if (MyGUI.radioOn == null) {
            DevDebug.Log("ERROR: Texture 'Textures/toggleOn' not found.");
            MyGUI.radioOn = Texture2D.whiteTexture;
        }
        MyGUI.radioOff = Resources.Load<Texture2D>("Textures/toggleOff");
        if (MyGUI.radioOff == null) {
            DevDebug.Log("ERROR: Texture 'Textures/toggleOff' not found.");
            MyGUI.radioOff = Texture2D.blackTexture;
        }

        // The handlers are registered first and then called once, so sizes and texts are valid
        // before the first resize or settings event arrives; OnScreenResized needs the style cache
        // filled above.
        Settings.OnChange += OnSettingsChanged;
        SRWHandler.ScreenResizedEvent += OnScreenResized;
        OnScreenResized();
        OnSettingsChanged();
    }

    /// <summary>
    /// Removes the two handlers added by the static constructor; a finalizer only runs when an
    /// instance is collected.
    /// </summary>
    ~MyGUI() {
        Settings.OnChange -= OnSettingsChanged;
        SRWHandler.ScreenResizedEvent -= OnScreenResized;
    }


    /// <summary>
    /// Each resize step compares against its own stored height, so fonts, sliders and radio boxes
    /// are only changed when the height has changed; the dialog rect is recalculated on every call.
    /// </summary>
    private static void OnScreenResized() {
        ResizeFont();
        ResizeSlider();
        ResizeDialog();
        ResizeRadio();
    }
    /// <summary>
    /// Any language other than RU falls back to the English dialog texts.
    /// </summary>
    private static void OnSettingsChanged() {
        if (Settings.language == LANGUAGE.RU) {
            dialogText = dialogTextRu;
        } else {
            dialogText = dialogTextEn;
        }
    }
    

    private static void ResizeDialog() {
        absDialogRect = MyGUI.GetAbsoluteRect(relDialogRect);
    }
    /// <summary>
    /// Radio box is made square, both sides Screen.height / 15, rounded by Convert.ToInt32 (halves
    /// go to the even integer).
    /// </summary>
    public static void ResizeRadio () {
        if (Screen.height == prevScreenHeight_ResizeRadio) {
            return;
        }
        prevScreenHeight_ResizeRadio = Screen.height;
        MyGUI.style[(int)STYLE.RADIO].fixedHeight = MyGUI.style[(int)STYLE.RADIO].fixedWidth = Convert.ToInt32(prevScreenHeight_ResizeRadio / MyGUI.radioRatio);
    }
    
    /// <summary>
    /// Slider track, thumb and the plus and minus buttons share one size, Screen.height / 15; the
    /// thumb and arrow buttons are square, and HorizontalSlider uses the thumb height as the arrow
    /// width.
    /// </summary>
    public static void ResizeSlider() {
        if (Screen.height == prevScreenHeight_ResizeSlider) {
            return;
        }
        prevScreenHeight_ResizeSlider = Screen.height;
        int height = Convert.ToInt32(prevScreenHeight_ResizeSlider / MyGUI.sliderRatio);
        MyGUI.style[(int)STYLE.SLIDER].fixedHeight = height;
        MyGUI.style[(int)STYLE.SLIDER_THUMB].fixedHeight = height;
        MyGUI.style[(int)STYLE.SLIDER_THUMB].fixedWidth = height;
        MyGUI.style[(int)STYLE.SLIDER_DIGIT_2].fixedHeight = height;
        MyGUI.style[(int)STYLE.SLIDER_PLUS].fixedHeight = height;
        MyGUI.style[(int)STYLE.SLIDER_PLUS].fixedWidth = height;
        MyGUI.style[(int)STYLE.SLIDER_MINUS].fixedHeight = height;
        MyGUI.style[(int)STYLE.SLIDER_MINUS].fixedWidth = height;
    }

    /// <summary>
    /// All text styles get the same size, Screen.height / 30 rounded by Convert.ToInt32, so labels,
    /// buttons and slider values keep matching text heights.
    /// </summary>
    public static void ResizeFont() {
        if (Screen.height == prevScreenHeight_ResizeFont) {
            return;
        }
        prevScreenHeight_ResizeFont = Screen.height;
        int size = Convert.ToInt32(prevScreenHeight_ResizeFont / MyGUI.fontRatio);
        MyGUI.style[(int)STYLE.BUTTON].fontSize = size;
        MyGUI.style[(int)STYLE.COLORED].fontSize = size;
        MyGUI.style[(int)STYLE.TEXT_RIGHT].fontSize = size;
        MyGUI.style[(int)STYLE.SLIDER_DIGIT].fontSize = size;
        MyGUI.style[(int)STYLE.SLIDER_DIGIT_2].fontSize = size;
        MyGUI.style[(int)STYLE.TEXT_LEFT].fontSize = size;
        MyGUI.style[(int)STYLE.TEXT_RIGHT].fontSize = size;
        MyGUI.style[(int)STYLE.SELECT_ONE].fontSize = size;
        MyGUI.style[(int)STYLE.REMINDER].fontSize = size;
        MyGUI.style[(int)STYLE.IMG_BTN].fontSize = size;
    }
    
    /// <summary>
    /// Percent of a length: relativeSize 12.5 of parentSize 800 gives 100.
    /// </summary>
    public static float GetAbsoluteSize (float relativeSize, float parentSize) {
         return parentSize/100f * relativeSize;
    }

    /// <summary>
    /// Scales each field by the parent's width or height in percent; the result is not offset by
    /// parentRect.x or parentRect.y, so it is relative to the parent's own origin. Rect (10, 20,
    /// 50, 25) in a 400x200 parent gives (40, 40, 200, 50).
    /// </summary>
    public static Rect GetAbsoluteRect ( Rect relativeRect, Rect parentRect ) {
        float x = parentRect.width/100f * relativeRect.x;
        float y = parentRect.height/100f * relativeRect.y;
        float width = parentRect.width/100f * relativeRect.width;
        float height = parentRect.height/100f * relativeRect.height;
        return new Rect(x, y, width, height);
    }
    /// <summary>
    /// Uses the whole screen as parent, so the result is in screen pixels.
    /// </summary>
    public static Rect GetAbsoluteRect ( Rect relativeRect ) {
        Rect parentRect = new Rect(0, 0, Screen.width, Screen.height);
        return GetAbsoluteRect(relativeRect, parentRect);
    }

    public static bool Button ( Rect position, string text ) {
        return GUI.Button(position, text, MyGUI.style[(int)STYLE.BUTTON]);
    }
    /// <summary>
    /// Texture buttons use the ICON style, text buttons use BUTTON.
    /// </summary>
    public static bool Button ( Rect position, Texture texture ) {
        return GUI.Button(position, texture, MyGUI.style[(int)STYLE.ICON]);
    }

    public static void Label ( Rect position, string text ) {
        GUI.Label(position, text, MyGUI.style[(int)STYLE.REMINDER]);
    }
    public static void LabelRight ( Rect position, string text) {
        GUI.Label (position, text, MyGUI.style[(int)STYLE.TEXT_RIGHT]);
    }

    /// <summary>
    /// Draws Reset, OK and Cancel as one row of three at the bottom dialog rect; with nothing
    /// preselected it returns -1 until clicked, then 0, 1 or 2 in that order.
    /// </summary>
    public static int ConfirmDialog()
    {
        return GUI.SelectionGrid(MyGUI.absDialogRect, -1, MyGUI.dialogText, 3, MyGUI.style[(int)STYLE.BUTTON]);
    }

    public static int SelectionGrid ( Rect position, int selected, string[] texts, int xCount ) {
        return GUI.SelectionGrid(position, selected, texts, xCount, MyGUI.style[(int)STYLE.BUTTON]);
    }
    public static int SelectionGrid( Rect position, int selected, GUIContent[] content, int xCount) {
        return GUI.SelectionGrid(position, selected, content, xCount, MyGUI.style[(int)STYLE.BUTTON]);
    }

    /// <summary>
    /// Same as SelectionGrid but with the SELECT_ONE style, so the chosen cell is drawn the way
    /// that style shows selection.
    /// </summary>
    public static int SelectOne ( Rect position, int selected, string[] texts, int xCount ) {
        return GUI.SelectionGrid(position, selected, texts, xCount, MyGUI.style[(int)STYLE.SELECT_ONE]);
    }

    /// <summary>
    /// Draws a square box of position.height on the left, centred vertically by the RADIO fixed
    /// height, and the text in the remaining width; a click on either part returns the flipped
    /// state, otherwise isActive comes back unchanged. A null text draws nothing.
    /// </summary>
    public static bool RadioButtonRight(Rect position, string text, bool isActive) {
        if (text == null) {
            DevDebug.Log("ERROR: Arg 'text' is null.");
            return isActive;
        }
        Rect radioBtnRect = new Rect(position.x, position.y + (position.height - MyGUI.style[(int)(STYLE.RADIO)].fixedHeight)/2, position.height, position.height);
        Rect labelRect = new Rect(position.x + radioBtnRect.width, position.y, position.width - radioBtnRect.width, position.height);
        
        // The checked or unchecked texture is put on the shared RADIO style before drawing, since
        // the style itself carries no state.
        Texture2D texture = isActive ? MyGUI.radioOn : MyGUI.radioOff;
        Texture2D backup = MyGUI.style[(int)(STYLE.RADIO)].normal.background;
        MyGUI.style[(int)(STYLE.RADIO)].normal.background = texture;
        if (GUI.Button(radioBtnRect, string.Empty, MyGUI.style[(int)(STYLE.RADIO)])) {
            MyGUI.style[(int)(STYLE.RADIO)].normal.background = backup;
            return !isActive;
        } else {
            if (GUI.Button(labelRect, text, MyGUI.style[(int)(STYLE.TEXT_LEFT)])) {
                return !isActive;
            }
        }
        return isActive;
    }
    /// <summary>
    /// Mirror of RadioButtonRight: textWidth percent of the width holds the text on the left,
    /// right-aligned, and the box fills the rest. textWidth must lie in 0..100, otherwise nothing
    /// is drawn and isActive is returned.
    /// </summary>
    public static bool RadioButtonLeft(Rect position, string text, float textWidth, bool isActive) {
        if (text == null || textWidth < 0 || textWidth > 100f) {
            DevDebug.Log("ERROR: Invalid arg(s).");
            return isActive;
        }
        Rect labelRect = new Rect(position.x, position.y, position.width * textWidth/100, position.height);
        Rect radioBtnRect = new Rect(position.x + labelRect.width, position.y + (position.height - MyGUI.style[(int)(STYLE.RADIO)].fixedHeight)/2, position.width - labelRect.width, position.height);
        Texture2D texture = isActive ? MyGUI.radioOn : MyGUI.radioOff;
        Texture2D backup = MyGUI.style[(int)(STYLE.RADIO)].normal.background;
        MyGUI.style[(int)(STYLE.RADIO)].normal.background = texture;
        if (GUI.Button(radioBtnRect, string.Empty, MyGUI.style[(int)(STYLE.RADIO)])) {
            MyGUI.style[(int)(STYLE.RADIO)].normal.background = backup;
            return !isActive;
        } else {
            if (GUI.Button(labelRect, text, MyGUI.style[(int)(STYLE.TEXT_RIGHT)])) {
                return !isActive;
            }
        }
        return isActive;
    }

    /// <summary>
    /// Splits position into xCount columns and ceil(texts.Length / xCount) rows of equal cells
    /// filled row by row; cells past the last text get an empty SPACE label. Seven texts with
    /// xCount 3 give 3 rows, with cells 7 and 8 blank. Returns the index of the clicked button, or
    /// -1.
    /// </summary>
    public static int SpacedGrid ( Rect position, string[] texts, int xCount ) {
        if (texts == null || xCount <= 0) {
            return -1;
        }
        // Integer division plus one for a remainder is a ceiling: 7 / 3 = 2, remainder 1, so 3
        // rows.
        int yCount = texts.Length / xCount;
        if ((texts.Length % xCount) != 0) {
            yCount++;
        }
        
        float width = position.width/xCount;
        float height = position.height/yCount;
        
        int index = -1;
        int selected = -1;
        for (int y = 0; y < yCount; y++) {
            for (int x = 0; x < xCount; x++) {
                index++;
                Rect placement = new Rect(position.x + width*x, position.y + height*y, width, height);
                if ( index >= texts.Length ) {
                    GUI.Label(placement, string.Empty, MyGUI.style[(int)STYLE.SPACE]);
                } else {
                    
                    if (GUI.Button(placement, texts[index], MyGUI.style[(int)STYLE.BUTTON])) {
                        selected = index;
                    }
                }
            }
        }
        return selected;
    }
    /// <summary>
    /// Cells whose showMask entry is false are drawn as empty SPACE labels but keep their place, so
    /// the grid positions stay fixed. Drawing stops at the last text, leaving trailing cells
    /// undrawn. Null texts show as "&lt;null&gt;".
    /// </summary>
    public static int SpacedGrid ( Rect position, string[] texts, int xCount, bool[] showMask ) {
        if (texts == null || showMask == null || texts.Length != showMask.Length || xCount <= 0) {
            return -1;
        }
        int yCount = texts.Length / xCount;
        if ((texts.Length % xCount) != 0) {
            yCount++;
        }
        
        float width = position.width/xCount;
        float height = position.height/yCount;
        
        int index = -1;
        int selected = -1;
        for (int y = 0; y < yCount; y++) {
            for (int x = 0; x < xCount; x++) {
                index++;
                if ( index == texts.Length ) {
                    return selected;
                }
                Rect placement = new Rect(position.x + width*x, position.y + height*y, width, height);
                if ( !showMask[index] ) {
                    GUI.Label(placement, string.Empty, MyGUI.style[(int)STYLE.SPACE]);
                } else {
                    string text = (texts[index] != null) ? texts[index] : "<null>";
                    if (GUI.Button(placement, text, MyGUI.style[(int)STYLE.BUTTON])) {
                        selected = index;
                    }
                }
            }
        }
        return selected;
    }
    /// <summary>
    /// Like the showMask overload; with fillGridFully true the trailing cells after the last text
    /// are drawn as empty SPACE labels instead of being left out.
    /// </summary>
    public static int SpacedGrid ( Rect position, string[] texts, int xCount, bool[] showMask, bool fillGridFully ) {
        if (texts == null || showMask == null || texts.Length != showMask.Length || xCount <= 0) {
            return -1;
        }
        int yCount = texts.Length / xCount;
        if ((texts.Length % xCount) != 0) {
            yCount++;
        }
        
        float width = position.width / xCount;
        float height = position.height / yCount;
        
        int index = -1;
        int selected = -1;
        for (int y = 0; y < yCount; y++) {
            for (int x = 0; x < xCount; x++) {
                Rect placement = new Rect(position.x + width*x, position.y + height*y, width, height);
                index++;
                // With fillGridFully false, the cells past the last text are left undrawn, as the
                // overload without fillGridFully does.
                if ((index >= texts.Length) && !fillGridFully) {
                    return selected;
                }
                if ((index >= texts.Length) || (!showMask[index])) {
                    GUI.Label(placement, string.Empty, MyGUI.style[(int)STYLE.SPACE]);
                } else {
                    string text = (texts[index] != null) ? texts[index] : "<null>";
                    if (GUI.Button(placement, text, MyGUI.style[(int)STYLE.BUTTON])) {
                        selected = index;
                    }
                }
            }
        }
        return selected;
    }

    /// <summary>
    /// Hidden entries draw nothing at all, not even a SPACE label, so the visible buttons keep
    /// their grid cell and gaps are left empty.
    /// </summary>
    public static int SparsedGrid (Rect position, string[] texts, int xCount, bool[] showMask) {
        if (texts == null || showMask == null || texts.Length != showMask.Length ||  xCount <=0) {
            return -1;
        }
        int yCount = texts.Length / xCount;
        if ((texts.Length % xCount) != 0) {
            yCount++;
        }
        
        float width = position.width/xCount;
        float height = position.height/yCount;
        
        int index = -1;
        int selected = -1;
        for (int y = 0; y < yCount; y++) {
            for (int x = 0; x < xCount; x++) {
                index++;
                if ( index == texts.Length ) {
                    return selected;
                }
                if ( !showMask[index] ) {
                    continue;
                }
                Rect placement = new Rect(position.x + width*x, position.y + height*y, width, height);
                string text = (texts[index] != null) ? texts[index] : "<null>";
                    if (GUI.Button(placement, text, MyGUI.style[(int)STYLE.BUTTON])) {
                    selected = index;
                }
            }
        }
        return selected;
    }

    /// <summary>
    /// Each button is tinted by the colour at the same index through GUI.backgroundColor, which is
    /// global GUI state, so the previous colour is put back on both exits. texts and color must
    /// have the same length.
    /// </summary>
    public static int ColoredGrid ( Rect position, string[] texts, int xCount, Color[] color ) {
        if (texts == null || color == null || texts.Length != color.Length || xCount <= 0) {
            return -1;
        }
        int yCount = texts.Length/xCount;
        if ((texts.Length % xCount) != 0) {
            yCount++;
        }
        
        float width = position.width/xCount;
        float height = position.height/yCount;

        int index = -1;
        int selected = -1;
        Color backup = GUI.backgroundColor;
        for (int y = 0; y < yCount; y++) {
            for (int x = 0; x < xCount; x++) {
                index++;
                if ( index == texts.Length ) {
                    GUI.backgroundColor = backup;
                    return selected;
                }
                Rect placement = new Rect(position.x + width*x, position.y + height*y, width, height);
                GUI.backgroundColor = color[index];
                
                string text = (texts[index] != null) ? texts[index] : "<null>";
                if (GUI.Button(placement, text, MyGUI.style[(int)STYLE.COLORED])) {
                    selected = index;
                }
            }
        }
        GUI.backgroundColor = backup;
        return selected;
    }
    /// <summary>
    /// Draws non-clickable colour swatches in the same row-by-row grid, restoring
    /// GUI.backgroundColor afterwards.
    /// </summary>
    public static void ColoredSamples ( Rect position, int xCount, Color[] color ) {
        if (color == null || xCount <= 0) {
            return;
        }
        int yCount = color.Length / xCount;
        if ((color.Length % xCount) != 0) {
            yCount++;
        }
        
        float width = position.width/xCount;
        float height = position.height/yCount;

        int index = -1;
        Color backup = GUI.backgroundColor;
        for (int y = 0; y < yCount; y++) {
            for (int x = 0; x < xCount; x++) {
                index++;
                if ( index == color.Length ) {
                    GUI.backgroundColor = backup;
                    return;
                }
                Rect placement = new Rect(position.x + width*x, position.y + height*y, width, height);
                GUI.backgroundColor = color[index];
                GUI.Label(placement, string.Empty, MyGUI.style[(int)STYLE.COLORED]);
            }
        }
        GUI.backgroundColor = backup;
    }

    // Press button after each click to loopback, value is returned.
    public static int Selector(Rect position, string name, float nameWidth, string[] text, int selected) {
        // The label takes nameWidth percent of the width on the left, the button the rest. Each
        // click moves to the next entry and wraps from the last to 0: with three texts, 2 becomes
        // 0. An out-of-range selected shows "<invalid>", and a click makes it selected + 1,
        // wrapped to 0 if that reaches the length, so -1 becomes 0.
        if (name == null || nameWidth < 0 || nameWidth > 100f || text == null) {
            DevDebug.Log("ERROR: Invalid arg(s).");
            return -1;
        }
        Rect labelRect = new Rect(position.x, position.y, position.width*nameWidth/100, position.height);
        GUI.Label(labelRect, name, MyGUI.style[(int)STYLE.TEXT_RIGHT]);
        Rect buttonRect = new Rect(position.x+labelRect.width, position.y, position.width - labelRect.width, position.height);
        string cText = (selected < 0 || selected >= text.Length) ? "<invalid>" : text[selected];
        if (GUI.Button(buttonRect, cText, MyGUI.style[(int)STYLE.BUTTON])) {
            selected++;
            if (selected >= text.Length) {
                selected = 0;
            }
        }
        return selected;
    }


    /// <summary>
    /// Integer slider snapped to multiples of step. With useArrows the "-" and "+" buttons, each as
    /// wide as the slider thumb, take the ends and move the value by one step, clamped to
    /// leftValue..rightValue; the slider then draws that value and its float result goes through
    /// Round. step must be positive, otherwise invalidReturnValue is returned.
    /// </summary>
    public static int HorizontalSlider( Rect position, int value, int leftValue, int rightValue, int step, int invalidReturnValue, bool useArrows = false ) {
        if (step <= 0) {
            DevDebug.Log("ERROR: Invalid arg(s).");
            return invalidReturnValue;
        }
        if (useArrows) {
            float width = MyGUI.style[(int)STYLE.SLIDER_THUMB].fixedHeight;
            Rect pos1 = new Rect(position.x, position.y, width, position.height);
            Rect pos2 = new Rect(position.x + pos1.width, position.y, position.width - 2*width, position.height);
            Rect pos3 = new Rect(position.x + pos1.width + pos2.width, position.y, width, position.height);

            if (GUI.Button(pos1, "-", MyGUI.style[(int)STYLE.SLIDER_MINUS])) {
                value = Mathf.Clamp(value - step, leftValue, rightValue);
            }
            if (GUI.Button(pos3, "+", MyGUI.style[(int)STYLE.SLIDER_PLUS])) {
                value = Mathf.Clamp(value + step, leftValue, rightValue);
            }

            float valueF = GUI.HorizontalSlider(pos2, value, leftValue, rightValue, MyGUI.style[(int)STYLE.SLIDER], MyGUI.style[(int)STYLE.SLIDER_THUMB]);
            return MyGUI.Round(valueF, step);
        } else {
            float valueF = GUI.HorizontalSlider(position, value, leftValue, rightValue, MyGUI.style[(int)STYLE.SLIDER], MyGUI.style[(int)STYLE.SLIDER_THUMB]);
            return MyGUI.Round(valueF, step);
        }
    }
    /// <summary>
    /// Labelled integer slider: textWidth percent for the label, sliderWidth percent for the track,
    /// and the rest for the value text. textWidth 40 and sliderWidth 45 leave 15 percent for the
    /// value. The track is centred vertically using the SLIDER fixed height.
    /// </summary>
    public static int HorizontalSlider  (Rect position, string text, float textWidth, float sliderWidth, int value, int leftValue, int rightValue, int step, int invalidReturnValue, string postfix = null, bool useArrows = false) {
        float width = textWidth + sliderWidth;

        if (width > 100f || text == null || textWidth < 0 || sliderWidth < 0 || step <= 0) {
            DevDebug.Log("ERROR: Invalid arg(s).");
            return invalidReturnValue;
        }

        Rect labelRect = new Rect(position.x, position.y, position.width*textWidth/100, position.height);
        Rect sliderRect = new Rect(position.x+labelRect.width, position.y + (position.height - MyGUI.style[(int)STYLE.SLIDER].fixedHeight)/2, position.width*sliderWidth/100, MyGUI.style[(int)STYLE.SLIDER].fixedHeight);
        Rect valueRect = new Rect(sliderRect.x+sliderRect.width, position.y, position.width*(100f - width)/100, position.height);

        GUI.Label(labelRect, text, MyGUI.style[(int)STYLE.TEXT_RIGHT]);
        // The inner slider repeats the step check, so invalidReturnValue reaches the caller the
        // same way from either method.
        value = MyGUI.HorizontalSlider(sliderRect, value, leftValue, rightValue, step, invalidReturnValue, useArrows);
        string output = value.ToString();
        if (output == null) {
            DevDebug.Log("ERROR: Failed to convert to string.");
            output = "NaN";
            value = invalidReturnValue;
        } else if (!String.IsNullOrEmpty(postfix)) {
            output += postfix;
        }
        GUI.Label(valueRect, output, MyGUI.style[(int)STYLE.SLIDER_DIGIT]);
        return value;
    }

    /// <summary>
    /// Truncates toward zero, then picks the nearer multiple of step around it. 7.8 with step 5
    /// gives bot 7, left 5, right 10, distances 2 and 3, so 5. A tie goes up: bot 5 with step 10
    /// gives 0 and 10 at distance 5 each, so 10.
    /// </summary>
    private static int Round(float valueF, int step) {
        int bot = (int)valueF;
        int left = Mathf.FloorToInt((float)bot / step)*step;
        int right = left + step;
        return Nearest(bot, left, right);
    }
    private static int Nearest(int value, int left, int right) {
        // Swapping keeps d1 and d2 non-negative when left exceeds right. Round floors the
        // division, so for negative values left is still the lower neighbour: -9 with step 5
        // gives left -10, right -5.
        if ( left>right ) {
            int temp = left;
            left = right;
            right = temp;
        }
        // Only a strictly smaller distance to left chooses left; equal distances choose right.
        int d1 = value - left;
        int d2 = right - value;
        if (d1 < d2) {
            return left;
        } else {
            return right;
        }
    }

    /// <summary>
    /// Float slider with no snapping; step only sets how far the arrow buttons move. With the
    /// default step 0 the arrows change nothing beyond clamping the value into range.
    /// </summary>
    public static float HorizontalSlider( Rect position, float value, float leftValue, float rightValue, float step = 0.0f, bool useArrows = false) {
        if (useArrows) {
            float width = MyGUI.style[(int)STYLE.SLIDER_THUMB].fixedHeight;
            Rect pos1 = new Rect(position.x, position.y, width, position.height);
            Rect pos2 = new Rect(position.x + pos1.width, position.y, position.width - 2*width, position.height);
            Rect pos3 = new Rect(position.x + pos1.width + pos2.width, position.y, width, position.height);

            if (GUI.Button(pos1, "-", MyGUI.style[(int)STYLE.SLIDER_MINUS])) {
                value = Mathf.Clamp(value - step, leftValue, rightValue);
            }
            if (GUI.Button(pos3, "+", MyGUI.style[(int)STYLE.SLIDER_PLUS])) {
                value = Mathf.Clamp(value + step, leftValue, rightValue);
            }

            value = GUI.HorizontalSlider(pos2, value, leftValue, rightValue, MyGUI.style[(int)STYLE.SLIDER], MyGUI.style[(int)STYLE.SLIDER_THUMB]);
        } else {
            value = GUI.HorizontalSlider(position, value, leftValue, rightValue, MyGUI.style[(int)STYLE.SLIDER], MyGUI.style[(int)STYLE.SLIDER_THUMB]);
        }
        return value;
        
    }
    /// <summary>
    /// Labelled float slider laid out like the integer one. The value is rounded to digits decimals
    /// with Math.Round (halves go to the even digit) and shown with the matching "F" format plus
    /// postfix. digits must be 0..15 and step non-negative, otherwise NaN is returned and nothing
    /// is drawn.
    /// </summary>
    public static float HorizontalSlider  ( Rect position, string text, float textWidth, float sliderWidth, float value, float leftValue, float rightValue, int digits, string postfix = null, float step = 0.0f, bool useArrows = false) {
        float width = textWidth + sliderWidth;

        if (width > 100f || text == null || textWidth < 0 || sliderWidth < 0 || digits < 0 || digits > 15 || step < 0f) {
            DevDebug.Log("ERROR: Invalid arg(s).");
            return float.NaN;
        }

        Rect labelRect = new Rect(position.x, position.y, position.width*textWidth/100, position.height);
        Rect sliderRect = new Rect(position.x+labelRect.width, position.y + (position.height - MyGUI.style[(int)STYLE.SLIDER].fixedHeight)/2, position.width*sliderWidth/100, MyGUI.style[(int)STYLE.SLIDER].fixedHeight);
        Rect valueRect = new Rect(sliderRect.x+sliderRect.width, position.y, position.width*(100f - width)/100, position.height);
        
        GUI.Label(labelRect, text, MyGUI.style[(int)STYLE.TEXT_RIGHT]);
        value = MyGUI.HorizontalSlider(sliderRect, value, leftValue, rightValue, step, useArrows);
        value = (float)System.Math.Round(value, digits);
        string output = value.ToString(MyGUI.GetFormatString(digits));
        if (output == null) {
            DevDebug.Log("ERROR: Failed to convert to string.");
            output = "NaN";
            value = float.NaN;
        } else if (!String.IsNullOrEmpty(postfix)) {
            output += postfix;
        }
        GUI.Label(valueRect, output, MyGUI.style[(int)STYLE.SLIDER_DIGIT]);
        return value;
    }
    /// <summary>
    /// Maps digits to the "F" format with that many decimals: 2 gives "F2". Callers here already
    /// keep digits within 0..15.
    /// </summary>
    private static string GetFormatString(int digits) {
        return (digits < 0 || digits > format.Length) ? defaultFormat : format[digits];
    }

    /// <summary>
    /// Same as the labelled float slider, but the value text is a button, and a click opens
    /// VirtualKeyboard with the placeholder and callback. This method still returns only the slider
    /// value; typed input reaches the caller through the callback. The value button's top is the
    /// track's top, not position.y.
    /// </summary>
    public static float HorizontalSlider2 ( Rect position, string text, float textWidth, float sliderWidth, float value, float leftValue, float rightValue, int digits, string postfix, KeyboardInputCallback callback, string textPlaceholder = "", float step = 0.0f, bool useArrows = false) {
        float width = textWidth + sliderWidth;

        if (width > 100f || text == null || textWidth < 0 || sliderWidth < 0 || digits < 0 || digits > 15 || step < 0f) {
            DevDebug.Log("ERROR: Invalid arg(s).");
            return float.NaN;
        }

        Rect labelRect = new Rect(position.x, position.y, position.width*textWidth/100, position.height);
        Rect sliderRect = new Rect(position.x+labelRect.width, position.y + (position.height - MyGUI.style[(int)STYLE.SLIDER].fixedHeight)/2, position.width*sliderWidth/100, MyGUI.style[(int)STYLE.SLIDER].fixedHeight);
        Rect valueRect = new Rect(sliderRect.x+sliderRect.width, sliderRect.y, position.width*(100f - width)/100, position.height);
        
        GUI.Label(labelRect, text, MyGUI.style[(int)STYLE.TEXT_RIGHT]);
        value = MyGUI.HorizontalSlider(sliderRect, value, leftValue, rightValue, step, useArrows);
        value = (float)System.Math.Round(value, digits);
        string output = value.ToString(MyGUI.GetFormatString(digits));
        if (output == null) {
            DevDebug.Log("ERROR: Failed to convert to string.");
            output = "NaN";
            value = float.NaN;
        } else if (!String.IsNullOrEmpty(postfix)) {
            output += postfix;
        }
        if (GUI.Button(valueRect, output, MyGUI.style[(int)STYLE.SLIDER_DIGIT_2])) {
            VirtualKeyboard.Open(textPlaceholder, callback);
        }
        return value;
    }

    /// <summary>
    /// Needs position at least as wide as it is tall, because a square the size of position.height
    /// is taken from the right end for the colour preview. The remaining width is split into three
    /// rows of hue, saturation and brightness sliders over 0..1 with step 0.01. On bad arguments it
    /// draws an error label and returns INVALID_COLOR.
    /// </summary>
    public static HSBColor HSBColorSelector ( Rect position, LANGUAGE language, HSBColor hsbColor, float textWidth, float sliderWidth, int digits, bool useArrows = false) {
        float width = textWidth + sliderWidth;

        if (width > 100f || textWidth < 0 || sliderWidth < 0 || position.height > position.width) {
            MyGUI.Label(position, "Error: Invalid args passed.");
            return INVALID_COLOR;
        }
        string[] text = (language == LANGUAGE.RU) ? hsbTextRu : hsbTextEn;
        Rect colorRect = new Rect(position.x + (position.width - position.height), position.y, position.height, position.height);
        // The preview is half the square's size in both directions, centred in it.
        Rect visibleColorRect = ToCenter(colorRect, colorRect.width*0.5f, colorRect.height*0.5f);
        {
            // The preview tint goes through the global GUI.backgroundColor, so the previous colour
            // is put back straight after the label.
            Color backup = GUI.backgroundColor;
            GUI.backgroundColor = hsbColor.ToColor();
            GUI.Label(visibleColorRect, (string)null, MyGUI.style[(int)STYLE.COLORED]);
            GUI.backgroundColor = backup;
        }
        float height = position.height/3;
        float _width = position.width - colorRect.width;
        Rect hueRect = new Rect(position.x, position.y + height*0, _width, height);
        Rect satRect = new Rect(position.x, position.y + height*1, _width, height);
        Rect briRect = new Rect(position.x, position.y + height*2, _width, height);
        // Clamping keeps digits inside the 0..15 range the labelled slider accepts, so a bad
        // digits value does not turn a row into NaN.
        digits = Mathf.Clamp(digits, 0, 15);
        hsbColor.h = MyGUI.HorizontalSlider(hueRect, text[0], textWidth, sliderWidth, hsbColor.h, 0f, 1f, digits, null, 0.01f, useArrows);
        hsbColor.s = MyGUI.HorizontalSlider(satRect, text[1], textWidth, sliderWidth, hsbColor.s, 0f, 1f, digits, null, 0.01f, useArrows);
        hsbColor.b = MyGUI.HorizontalSlider(briRect, text[2], textWidth, sliderWidth, hsbColor.b, 0f, 1f, digits, null, 0.01f, useArrows);

        return hsbColor;
    }
    /// <summary>
    /// Returns a width x height rect with the same centre as rect: rect (10, 20, 100, 100) with 50
    /// x 50 gives (35, 45, 50, 50).
    /// </summary>
    private static Rect ToCenter ( Rect rect, float width, float height ) {
        float x = rect.x + (rect.width - width) * 0.5f;
        float y = rect.y + (rect.height - height) * 0.5f;
        return new Rect(x, y, width, height);
    }
}
