/*
 * Works as a static navigator over the screen components that RequireComponent attaches to this
 * GameObject. Awake collects every GUIShield there and disables it. Start loads the shared GUISkin
 * styles, caches each screen in a static field, counts launches in PlayerPrefs and opens the first
 * screen. Each Show method enables one screen through HideAllExcept and records itself on a
 * history stack, so GoBack can replay the previous entry. The static selections hold choices that
 * list screens store and later screens read, as GUIKindList does; Show methods and styles depend
 * on Awake and Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds each listed component when GUIController is added, which is what lets Start fetch
/// every screen with GetComponent; the screens in turn require GUIController.
/// </summary>
[RequireComponent(typeof(GUIReminder))]
[RequireComponent(typeof(GUILanguageSelector))]
[RequireComponent(typeof(GUIMainMenu))]
[RequireComponent(typeof(GUIOptions))]
[RequireComponent(typeof(GUINationList))]
[RequireComponent(typeof(GUITypeList))]
[RequireComponent(typeof(GUILevelList))]
[RequireComponent(typeof(GUIVehicleList))]
[RequireComponent(typeof(GUIKindList))]
[RequireComponent(typeof(GUIObserver))]
[RequireComponent(typeof(GUIArmorSelector))]
[RequireComponent(typeof(GUISpacedSelector))]
[RequireComponent(typeof(GUIOtherOptions))]
[RequireComponent(typeof(GUICrosshairOptions))]
[RequireComponent(typeof(GUINotification))]
[RequireComponent(typeof(GUISpacedColorSelector))]
[RequireComponent(typeof(GUIColorOptions))]
[RequireComponent(typeof(GUIColorSelector))]
[RequireComponent(typeof(GUIArmorColorSelector))]
[RequireComponent(typeof(GUIShellSelector))]
[RequireComponent(typeof(GUIStore))]
[RequireComponent(typeof(GUIStoreMessenger))]
public class GUIController : MonoBehaviour {
    /// <summary>
    /// Static so the static Show methods can reach them; all stay null until Start fills them, so
    /// Show methods depend on Start having run.
    /// </summary>
    private static GUIReminder rm;
    private static GUILanguageSelector la;
    private static GUIMainMenu mm;
    private static GUIOptions op;
    private static GUINationList nl;
    private static GUITypeList tl;
    private static GUILevelList ll;
    private static GUIVehicleList vl;
    private static GUIKindList kl;
    private static GUIObserver ob;
    private static GUIArmorSelector ar;
    private static GUISpacedSelector sc;
    private static GUIOtherOptions oo;
    private static GUICrosshairOptions co;
    private static GUINotification nt;
    private static GUISpacedColorSelector scs;
    private static GUIColorOptions colorOptions;
    private static GUIColorSelector cs;
    private static GUIArmorColorSelector acs;
    private static GUIShellSelector ss;
    private static GUIStore store;
    private static GUIStoreMessenger sm;

    private static GUISkin skin; // GUI skin (fonts, textures, buttons, slider etc)
    /// <summary>
    /// Filled from the skin in Start and read by the screens; style is the Button style, the only
    /// one the ResizeFont methods change.
    /// </summary>
    public static GUIStyle style;
    public static GUIStyle spaceStyle;
    public static GUIStyle textStyle;
    public static GUIStyle sliderStyle;
    public static GUIStyle thumbStyle;
    public static GUIStyle digitStyle;
    public static GUIStyle selectOneStyle;
    public static GUIStyle iconStyle;
    public static GUIStyle infoStyle;
    public static GUIStyle imgBtnStyle;

    /// <summary>
    /// Backing fields for the clamped selection properties below; the two strings are stored as
    /// given.
    /// </summary>
    private static int selectedNation_;
    private static int selectedType_;
    private static int selectedLevel_;
    public static string selectedVehicle;
    public static string selectedKind;
    /// <summary>
    /// Navigation history whose top entry is normally the screen now shown, which is why GoBack
    /// pops twice.
    /// </summary>
    private static Stack<GUIDelegate> history;
    /// <summary>
    /// Every GUIShield component on this GameObject, gathered in Awake; HideAllExcept walks it to
    /// switch screens.
    /// </summary>
    private static GUIShield[] shield;
    /// <summary>
    /// NaN never compares equal to anything, so the first ResizeFont call always applies a size.
    /// </summary>
    private static float prevBtnSize = float.NaN;
    /// <summary>
    /// Divisor from button size to font size: a 60 px button gives font size 15.
    /// </summary>
    private static float ratio = 4.0f;
    /// <summary>
    /// Parameterless callback stored in the history; each entry pushed here is one of the Show
    /// methods.
    /// </summary>
    private delegate void GUIDelegate();

    /// <summary>
    /// Out-of-range values fall back to 0 instead of throwing, so 12 or -1 become 0; valid indices
    /// are 0 to 9, matching the ten nation names in GUINationList.
    /// </summary>
    public static int selectedNation {
        get { return selectedNation_; }
        set { selectedNation_ = (value >= 0 && value < 10) ? value : 0; }
    }
    /// <summary>
    /// Same clamp with the range 0 to 4.
    /// </summary>
    public static int selectedType {
        get { return selectedType_; }
        set { selectedType_ = (value >= 0 && value < 5) ? value : 0; }
    }
    /// <summary>
    /// Range 0 to 9, one index per Roman level in GUILevelList.
    /// </summary>
    public static int selectedLevel {
        get { return selectedLevel_; }
        set { selectedLevel_ = (value >= 0 && value < 10) ? value : 0; }
    }

    /// <summary>
    /// Start increments launchesCount before reading this, so the first launch stores 1 and this is
    /// true only during the tenth launch; later launches never match.
    /// </summary>
    private bool timeToShowReminder {
        get {
            if (PlayerPrefs.HasKey("launchesCount")) {
                int count = PlayerPrefs.GetInt("launchesCount");

                if (count == 10) {  // show reminder only once
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Only the presence of the key matters; GUIReminder sets it to 1 on any dismissal.
    /// </summary>
    private bool disableReminderShow {
        get {
            return PlayerPrefs.HasKey("disableReminderShow"); // already set by user
        }
    }

    /// <summary>
    /// Popping the current screen and then the previous one, and calling the latter, lets that Show
    /// method push itself again. Example: [MainMenu, NationList, TypeList] becomes [MainMenu,
    /// NationList] with the nation list shown. With one entry or none, nothing changes.
    /// </summary>
    public static void GoBack() {
        if (history != null && history.Count > 1) {
            history.Pop(); // pop current value
            GUIDelegate a = history.Pop(); // pop required value

            if (a != null) {
               a();
            } else {
                DevDebug.Log("Action is null!");
            }
        } else {
            DevDebug.Log("Can't go back!");
        }
    }

	/// <summary>
	/// Disables every screen before any can draw, so the first Show call in Start decides which
	/// screen appears; the capacity 5 only presizes the stack, which grows as needed.
	/// </summary>
	void Awake() {
        history = new Stack<GUIDelegate>(5);

        shield = GetComponents<GUIShield>();
        if (shield == null || history == null)
        {
            Main.Terminate("ERROR: Out of memory.");
        }

        foreach (var x in shield)
        {
            x.enabled = false;
        }
	}

	void Start () {
        // Loads the skin from a Resources folder; a missing skin or style is reported through
        // Main.Terminate.
        skin = Resources.Load<GUISkin>("GUISkins/DefaultGUISkin");
        if (skin == null)
        {
            Main.Terminate("ERROR: GUISkin 'DefaultGUISkin' not found.");
        }
        style = skin.GetStyle("Button");
        spaceStyle = skin.GetStyle("Space");
        textStyle = skin.GetStyle("TextStyle");
        sliderStyle = skin.GetStyle("Slider");
        thumbStyle = skin.GetStyle("SliderThumb");
        digitStyle = skin.GetStyle("SliderDigit");
        selectOneStyle = skin.GetStyle("SelectOne");
        iconStyle = skin.GetStyle("Icon");
        infoStyle = skin.GetStyle("InfoStyle");
        imgBtnStyle = skin.GetStyle("ImgBtnStyle_");
        if (spaceStyle == null || textStyle == null || sliderStyle == null || 
            thumbStyle == null || digitStyle == null || selectOneStyle == null || 
            iconStyle == null || infoStyle == null || imgBtnStyle == null)
        {
            Main.Terminate("ERROR: Style(s) do(es) not set.");
        }

        // Fills the static screen cache; the RequireComponent list ensures each component exists
        // on this object.
        rm = this.GetComponent<GUIReminder>();
        la = this.GetComponent<GUILanguageSelector>();
        mm = this.GetComponent<GUIMainMenu>();
        op = this.GetComponent<GUIOptions>();
        nl = this.GetComponent<GUINationList>();
        tl = this.GetComponent<GUITypeList>();
        ll = this.GetComponent<GUILevelList>();
        vl = this.GetComponent<GUIVehicleList>();
        kl = this.GetComponent<GUIKindList>();
        ob = this.GetComponent<GUIObserver>();
        ar = this.GetComponent<GUIArmorSelector>();
        sc = this.GetComponent<GUISpacedSelector>();
        oo = this.GetComponent<GUIOtherOptions>();
        co = this.GetComponent<GUICrosshairOptions>();
        nt = this.GetComponent<GUINotification>();
        scs = this.GetComponent<GUISpacedColorSelector>();
        colorOptions = this.GetComponent<GUIColorOptions>();
        cs = this.GetComponent<GUIColorSelector>();
        acs = this.GetComponent<GUIArmorColorSelector>();
        ss = this.GetComponent<GUIShellSelector>();
        store = this.GetComponent<GUIStore>();
        sm = this.GetComponent<GUIStoreMessenger>();
        
        // Launch counter read by timeToShowReminder; it is saved right away so the count persists
        // even if the app is closed on the first screen.
        if (!PlayerPrefs.HasKey("launchesCount")) { // first launch
            PlayerPrefs.SetInt("launchesCount", 1);
            PlayerPrefs.Save();
        } else { // not first
            int count = PlayerPrefs.GetInt("launchesCount");
            ++count;
            PlayerPrefs.SetInt("launchesCount", count);
            PlayerPrefs.Save();
        }

        // Pushing ShowMainMenu first puts the menu under the language selector or reminder, giving
        // [MainMenu, LanguageSelector], so their GoBack lands on the menu.
        if (Settings.launchIsFirst) { // setup language
            HistoryPush(ShowMainMenu);
            ShowLanguageSelector();
        } else if (!disableReminderShow && timeToShowReminder) {
            HistoryPush(ShowMainMenu);
            ShowReminder();
        } else {
            ShowMainMenu();
        }
	}

    /// <summary>
    /// Disables every other screen and then enables the chosen one, which fires its OnEnable; if
    /// Awake has not filled shield it returns without enabling anything.
    /// </summary>
    private static void HideAllExcept(GUIShield excepted)
    {
        if (shield == null) return;

        foreach (var x in shield) {
            if (x != excepted)
            {
                x.enabled = false;
            }
        }
        excepted.enabled = true;
    }

    /// <summary>
    /// Guarded so a push before Awake is ignored rather than failing.
    /// </summary>
    private static void HistoryPush(GUIDelegate d) {
        if (history == null) return;

        history.Push(d);
    }

    /// <summary>
    /// Each Show method follows one pattern: switch the visible screen, then record itself so
    /// GoBack can return here.
    /// </summary>
    public static void ShowReminder()
    {
        HideAllExcept(rm);
        HistoryPush(ShowReminder);
    }

    public static void ShowLanguageSelector() {
        HideAllExcept(la);
        HistoryPush(ShowLanguageSelector);
    }

    /// <summary>
    /// Pushes nothing, so the top entry stays the screen shown before the notification and GoBack
    /// would skip past that screen.
    /// </summary>
    public static void ShowNotification() {
        HideAllExcept(nt);
    }

    public static void ShowMainMenu()
    {
        HideAllExcept(mm);
        HistoryPush(ShowMainMenu);
    }

    public static void ShowOptions()
    {
        HideAllExcept(op);
        HistoryPush(ShowOptions);
    }

    public static void ShowNationList()
    {
        HideAllExcept(nl);
        HistoryPush(ShowNationList);
    }

    public static void ShowTypeList()
    {
        HideAllExcept(tl);
        HistoryPush(ShowTypeList);
    }

    public static void ShowLevelList()
    {
        HideAllExcept(ll);
        HistoryPush(ShowLevelList);
    }

    public static void ShowVehicleList()
    {
        HideAllExcept(vl);
        HistoryPush(ShowVehicleList);
    }

    public static void ShowKindList()
    {
        HideAllExcept(kl);
        HistoryPush(ShowKindList);
    }

    public static void ShowObserver()
    {
        HideAllExcept(ob);
        HistoryPush(ShowObserver);
    }

    public static void ShowArmorSelector()
    {
        HideAllExcept(ar);
        HistoryPush(ShowArmorSelector);
    }

    public static void ShowScreenSelector()
    {
        HideAllExcept(sc);
        HistoryPush(ShowScreenSelector);
    }

    public static void ShowOtherOptions()
    {
        HideAllExcept(oo);
        HistoryPush(ShowOtherOptions);
    }

    public static void ShowCrosshairOptions()
    {
        HideAllExcept(co);
        HistoryPush(ShowCrosshairOptions);
    }

    public static void ShowScreenColorSelector()
    {
        HideAllExcept(scs);
        HistoryPush(ShowScreenColorSelector);
    }

    public static void ShowArmorColorSelector()
    {
        HideAllExcept(acs);
        HistoryPush(ShowArmorColorSelector);
    }

    public static void ShowColorOptions() {
        HideAllExcept(colorOptions);
        HistoryPush(ShowColorOptions);
    }

    public static void ShowColorSelector()
    {
        HideAllExcept(cs);
        HistoryPush(ShowColorSelector);
    }

    public static void ShowShellSelector()
    {
        HideAllExcept(ss);
        HistoryPush(ShowShellSelector);
    }

    public static void ShowStore()
    {
        HideAllExcept(store);
        HistoryPush(ShowStore);
    }

    public static void ShowStoreMessanger() {
        HideAllExcept(sm);
        HistoryPush(ShowStoreMessanger);
    }

    /// <summary>
    /// Treats relativeSize as a percentage of parentSize: 25 of 800 gives 200.
    /// </summary>
    public static float GetAbsoluteSize(float relativeSize, float parentSize) {
        return parentSize / 100.0f * relativeSize;
    }

    /// <summary>
    /// Scales x and width by the parent width and y and height by the parent height, treating
    /// relativeRect as percentages; the parent position is ignored. Example: (25, 37.5, 25, 25) in
    /// an 800x480 parent gives (200, 180, 200, 120).
    /// </summary>
    public Rect GetAbsoluteRect(Rect relativeRect, Rect parentRect) {
        float x = parentRect.width / 100.0f * relativeRect.x;
        float y = parentRect.height / 100.0f * relativeRect.y;
        float w = parentRect.width / 100.0f * relativeRect.width;
        float h = parentRect.height / 100.0f * relativeRect.height;

        return new Rect(x, y, w, h);
    }

    /// <summary>
    /// Static twin of GetAbsoluteRect with identical arithmetic, callable without an instance.
    /// </summary>
    public static Rect GetAbsoluteRect_(Rect relativeRect, Rect parentRect)
    {
        float x = parentRect.width / 100.0f * relativeRect.x;
        float y = parentRect.height / 100.0f * relativeRect.y;
        float w = parentRect.width / 100.0f * relativeRect.width;
        float h = parentRect.height / 100.0f * relativeRect.height;

        return new Rect(x, y, w, h);
    }

    /// <summary>
    /// Skips work when the size is unchanged; Convert.ToInt32 rounds halves to even, so 58 / 4 =
    /// 14.5 gives 14 and 62 / 4 = 15.5 gives 16.
    /// </summary>
    public void ResizeFont(float btnSize) {
        if (prevBtnSize == btnSize)
        {
            return;
        }

        style.fontSize = System.Convert.ToInt32(btnSize / ratio);
        prevBtnSize = btnSize;
    }

    /// <summary>
    /// Static twin sharing prevBtnSize with ResizeFont, so a size applied through either one is
    /// skipped by both afterwards.
    /// </summary>
    public static void ResizeFont_(float btnSize)
    {
        if (prevBtnSize == btnSize)
        {
            return;
        }

        style.fontSize = System.Convert.ToInt32(btnSize / ratio);
        prevBtnSize = btnSize;
    }
}
