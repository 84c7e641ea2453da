/*
 * Rating prompt in the current language with Rate and Later buttons. Rate opens the store page,
 * and Rate, Later and Escape all store disableReminderShow, so GUIController stops showing the
 * prompt at launch, and then go back. GoBack lands on the main menu because the menu sits below
 * this screen, whether it was pushed at launch or the menu's RATE button opened it.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIReminder : GUIShield {
    private static readonly string[] buttonEn = new string[2] { "Rate", "Later" };
    private static readonly string[] buttonRu = new string[2] { "Оценить", "Позже" };
    private static string[] button = null;
    private const string textEn = "Please rate the app!";
    private const string textRu = "Пожалуйста, оцените приложение!";
    private static string text = null;
    private static readonly Rect relTextRect = new Rect(12, 0, 75, 50);
    private static Rect absTextRect;
    /// <summary>
    /// Each button is 25 wide: x = (100 - 50) / 2 = 25 and width 50, centring the pair.
    /// </summary>
    private static readonly Rect relBtnRect = new Rect((100 - 25 * buttonEn.Length) / 2, 56.25f, 25 * buttonEn.Length, 12.5f);
    private static Rect absBtnRect;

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

    /// <summary>
    /// Escape counts as a dismissal, the same as Later.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            PlayerPrefs.SetInt("disableReminderShow", 1);
            PlayerPrefs.Save();
            GUIController.GoBack();
        }
    }

    private void OnGUI() {
        MyGUI.Label(absTextRect, text);
        // Indices follow the button array, 0 for Rate and 1 for Later; any other result does
        // nothing.
        int selected = MyGUI.SelectionGrid(absBtnRect, -1, button, button.Length);
        if (selected == 0) {
            Application.OpenURL("market://details?id=com.DallaTra.WoTArmorViewer"); // store rating page
            PlayerPrefs.SetInt("disableReminderShow", 1); // set reminder disable
            PlayerPrefs.Save();
            GUIController.GoBack(); // back to main menu
        } else if (selected == 1) {
            PlayerPrefs.SetInt("disableReminderShow", 1); // set reminder disable
            PlayerPrefs.Save();
            GUIController.GoBack(); // back to main menu
        }
    }

    private void OnScreenResized() {
        absTextRect = MyGUI.GetAbsoluteRect(relTextRect);
        absBtnRect = MyGUI.GetAbsoluteRect(relBtnRect);
    }

    /// <summary>
    /// Buttons and text switch together, so both languages must define the same two buttons.
    /// </summary>
    private void OnSettingsChanged() {
        if (Settings.language == LANGUAGE.RU) {
            button = buttonRu;
            text = textRu;
        } else {
            button = buttonEn;
            text = textEn;
        }
    }
}
