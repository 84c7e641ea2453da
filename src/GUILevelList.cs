/*
 * Grid of Roman-numeral levels for the chosen nation and type, with levels lacking model folders
 * hidden; a pick stores the level index and opens the vehicle list. The mask is rebuilt on every
 * enable, so it follows the current nation and type, and the layout follows screen resizes; the
 * labels need no language handler.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUILevelList : GUIShield {
    private static readonly string[] level = new string[] { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };
    /// <summary>
    /// Shared visibility mask, one flag per level, overwritten in OnEnable before drawing.
    /// </summary>
    private static bool[] showMask = new bool[] { true, true, true, true, true, true, true, true, true, true };
    private static readonly Rect relativeRect = new Rect(25, 37.5f, 50, 25);
    private static Rect absoluteRect;
    private static readonly Rect relBackRect = new Rect(9.375f, 43.75f, 12.5f, 12.5f);
    private static Rect absBackRect;

    private void Awake() {
        useGUILayout = false;
    }

    private void Start() {
        OnScreenResized();
        SRWHandler.ScreenResizedEvent += OnScreenResized;
    }

    private void OnEnable() {
        Main.ShowAds();
        // A level stays visible only if ArmorModels holds a valid folder for the nation, type and
        // that level; with no level III folder, index 2 is hidden.
        for (int i = 0; i < showMask.Length; ++i)   {
            string nation = Global.GetNation(GUIController.selectedNation);
            string type = Global.GetType(GUIController.selectedType);
            string lvl = Global.GetRomanLevel(i);

            ListWrapper<FolderNode> model = ExtResources.GetFolderNodes("ArmorModels", nation, type, lvl);

            showMask[i] = (model.IsValid) ? true : false;
        }
    }

    private void OnDestroy() {
        SRWHandler.ScreenResizedEvent -= OnScreenResized;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GUIController.GoBack();
        }
    }

    private void OnGUI() {
        int selected = MyGUI.SpacedGrid(absoluteRect, level, 5, showMask, true);
        if (selected != -1) {
            GUIController.selectedLevel = selected;
            GUIController.ShowVehicleList();
        }
        if (MyGUI.Button(absBackRect, "<<")) {
            GUIController.GoBack();
        }
    }

    private void OnScreenResized() {
        absoluteRect = MyGUI.GetAbsoluteRect(relativeRect);
        absBackRect = MyGUI.GetAbsoluteRect(relBackRect);
        absBackRect.width = absBackRect.height;
    }
}
