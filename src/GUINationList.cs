/*
 * Grid of ten nations with nations lacking model folders hidden; a pick stores the nation index
 * and opens the type list. Labels follow the language setting, the mask is rebuilt on every
 * enable, and Escape or the back button returns through GUIController's history.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUINationList : GUIShield {
    private const int NATIONS_PER_COLUMN = 3;
    /// <summary>
    /// Index order must match Global.GetNation, which OnEnable uses for the mask at the same index;
    /// ten names fit the setter's 0 to 9 range.
    /// </summary>
    private static readonly string[] nationEn = new string[] { "USSR", "Germany", "USA", "China", "France", "UK", "Japan", "Czechoslovakia", "Sweden", "Poland" };
    private static readonly string[] nationRu = new string[] { "СССР", "Германия", "США", "Китай", "Франция", "Британия", "Япония", "Чехословакия", "Швеция", "Польша" };
    private static string[] nation = null;
    /// <summary>
    /// Starts all true and is overwritten in OnEnable before drawing.
    /// </summary>
    private static bool[] showMask = new bool[10] { true, true, true, true, true, true, true, true, true, true };
    private static readonly Rect relativeRect = new Rect(25, 25, 56.25f, 50);
    private static Rect absoluteRect;
    private static readonly Rect relBackRect = new Rect(9.375f, 43.75f, 12.5f, 12.5f);
    private static Rect absBackRect;

    private void Awake() {
        useGUILayout = false;
    }

    private void Start() {
        OnSettingsChanged();
        OnScreenResized();
        Settings.OnChange += OnSettingsChanged;
        SRWHandler.ScreenResizedEvent += OnScreenResized;
    }

    private void OnEnable() {
        Main.ShowAds();
        // Nations without model folders are hidden from the grid.
        for (int i = 0; i < showMask.Length; ++i) {
            // Only the nation folder is checked here; level folders are checked by GUILevelList.
            showMask[i] = ExtResources.GetFolderNodes("ArmorModels", Global.GetNation(i)).IsValid;
        }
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
        // The result is the nation index, or -1 when nothing was pressed; the setter clamps it to
        // 0 to 9.
        int selected = MyGUI.SpacedGrid(absoluteRect, nation, NATIONS_PER_COLUMN, showMask, true);
        if (selected != -1) {
            GUIController.selectedNation = selected;
            GUIController.ShowTypeList();
        }
        if (MyGUI.Button(absBackRect, "<<")) {
            GUIController.GoBack();
        }
    }

    private void OnSettingsChanged() {
        nation = Settings.language == LANGUAGE.RU ? nationRu : nationEn;
    }

    private void OnScreenResized() {
        absoluteRect = MyGUI.GetAbsoluteRect(relativeRect);
        absBackRect = MyGUI.GetAbsoluteRect(relBackRect);
        absBackRect.width = absBackRect.height;
    }
}
