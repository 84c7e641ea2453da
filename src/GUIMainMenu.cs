/*
 * Main menu with five buttons and an optional banner; each button index maps to a GUIController
 * screen, the rating reminder, the store, or quitting. Labels follow the language setting, the
 * layout follows screen resizes, and ads are hidden while it is visible.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIMainMenu : GUIShield {
    /// <summary>
    /// The English and Russian arrays must keep the same order and count, since OnGUI switches on
    /// the index and the layout is sized from the English count.
    /// </summary>
    private static readonly string[] mmButtonEn = new string[5] {
        "SELECT MODEL", 
        "OPTIONS",
        "RATE",
        "SUPPORT US",
        "EXIT"
    };
    private static readonly string[] mmButtonRu = new string[5] { 
        "ВЫБРАТЬ МОДЕЛЬ", 
        "НАСТРОЙКИ",
        "ОЦЕНИТЬ",
        "ПОДДЕРЖАТЬ",
        "ВЫХОД"
    };

    private const float btnWidth = 25;
    private static string[] mmButton = null;
    /// <summary>
    /// Five buttons of 12.5 give height 62.5; y = (100 - 62.5) / 2 + 9.375 = 28.125, so the column
    /// is centred and then shifted down, ending at 90.625, while x 37.5 plus width 25 centres it
    /// horizontally.
    /// </summary>
    private static readonly Rect relativeRect = new Rect(37.5f, ((100 - 12.5f * mmButtonEn.Length) / 2) + 9.375f, btnWidth, 12.5f * mmButtonEn.Length);
    private static Rect absoluteRect;
    /// <summary>
    /// Assigned in the Inspector; with no texture the banner is not drawn.
    /// </summary>
    [SerializeField] private Texture banner;
    [SerializeField] private GUIStyle bannerStyle;
    private Rect absBannerRect = new Rect();
    private Rect relBannerRect = new Rect(34, 5, 32, 20);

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
        Main.HideAds();
    }
    
    private void OnDestroy() {
        Settings.OnChange -= OnSettingsChanged;
        SRWHandler.ScreenResizedEvent -= OnScreenResized;
    }

    private void OnGUI() {
        int selected = MyGUI.SelectionGrid(absoluteRect, -1, mmButton, 1);
        // Clicking the banner opens a store page by its market URL.
        if (banner != null && GUI.Button(absBannerRect, banner, bannerStyle)) {
            Application.OpenURL("market://details?id=com.dallaTra.Slaughter2");
        }

        switch (selected) {
            case -1:
                break;
            case 0:
                GUIController.ShowNationList();
                break;
            case 1:
                GUIController.ShowOptions();
                break;
            // RATE reuses the reminder screen; its GoBack returns here because this menu sits
            // below it in the history.
            case 2:
                GUIController.ShowReminder();
                break;
            case 3:
                GUIController.ShowStore();
                break;
            case 4:
                Application.Quit();
                break;
            default:
                break;
        }
    }

    private void OnSettingsChanged() {
        if (Settings.language == LANGUAGE.RU)  {
            mmButton = mmButtonRu;
        } else {
            mmButton = mmButtonEn;
        }
    }

    /// <summary>
    /// The banner rect is an instance field, recomputed together with the static button column.
    /// </summary>
    private void OnScreenResized() {
        absoluteRect = MyGUI.GetAbsoluteRect(relativeRect);
        absBannerRect = MyGUI.GetAbsoluteRect(relBannerRect);
    }
}
