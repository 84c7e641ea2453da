/*
 * Screen for choosing between the two kinds of the selected vehicle; picking one builds the armor
 * model from the stored nation, type, level and vehicle selections and switches to the observer.
 * Labels follow the language setting, the layout is recomputed on screen resize, and Escape or the
 * back button returns through GUIController's history.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIKindList : GUIShield {
    /// <summary>
    /// Both label arrays must keep the same two entries in the same order, since OnGUI acts only on
    /// indices 0 and 1.
    /// </summary>
    private static readonly string[] kindEn = { "stock", "top" };
    private static readonly string[] kindRu = { "сток", "топ" };
    private static string[] kind = null;
    /// <summary>
    /// Relative layout that OnScreenResized converts into the absolute rect drawn in OnGUI.
    /// </summary>
    private static readonly Rect relativeRect = new Rect(25, 37.5f, 25, 25);
    private static Rect absoluteRect;
    private static readonly Rect relBackRect = new Rect(9.375f, 43.75f, 12.5f, 12.5f);
    private static Rect absBackRect;

    private void Awake() {
        useGUILayout = false;
    }

    /// <summary>
    /// Handlers run once for the current state before subscribing, so kind and the rects are set
    /// before the screen first draws; OnDestroy removes them so the static events stop calling a
    /// destroyed screen.
    /// </summary>
    private void Start() {
        OnSettingsChanged();
        OnScreenResized();
        Settings.OnChange += OnSettingsChanged;
        SRWHandler.ScreenResizedEvent += OnScreenResized;
    }

    /// <summary>
    /// Runs each time HideAllExcept switches to this screen.
    /// </summary>
    private void OnEnable() {
        Main.ShowAds();
    }

    private void OnDestroy() {
        Settings.OnChange -= OnSettingsChanged;
        SRWHandler.ScreenResizedEvent -= OnScreenResized;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GUIController.GoBack();
        }
    }

    private void OnGUI() {
        // Passing -1 marks no entry, and only a result of 0 or 1 triggers loading.
        int selected = -1;
        selected = MyGUI.SelectionGrid(absoluteRect, selected, kind, 1);
        if (selected == 0 || selected == 1) {
            string nation = Global.GetNation(GUIController.selectedNation);
            string type = Global.GetType(GUIController.selectedType);
            string level = Global.GetRomanLevel(GUIController.selectedLevel);
            string vehicle = IOHelper.ShortTankNameToFolder(GUIController.selectedVehicle);

            // Global.kind is indexed one past the button: stock (0) reads Global.kind[1] and top
            // (1) reads Global.kind[2].
            bool instantiated = Main.InstantiateArmorModel(nation, type, level, vehicle, Global.kind[selected + 1]);
            if (instantiated) {
                // The observer screen is shown before Main.observer is enabled; on failure this
                // list stays visible and only a log entry is written.
                GUIController.ShowObserver();
                Main.observer.enabled = true;
            }  else {
                DevDebug.Log("ERROR: Armor model intantiation failure.");
            }
        }
        if (MyGUI.Button(absBackRect, "<<")) {
            GUIController.GoBack();
        }
    }

    private void OnSettingsChanged() {
        kind = Settings.language == LANGUAGE.RU ? kindRu : kindEn;
    }

    private void OnScreenResized() {
        absoluteRect = MyGUI.GetAbsoluteRect(relativeRect);
        absBackRect = MyGUI.GetAbsoluteRect(relBackRect);
        // Forces the back button square, using the height derived from the screen.
        absBackRect.width = absBackRect.height;
        MyGUI.ResizeFont();
    }
}
