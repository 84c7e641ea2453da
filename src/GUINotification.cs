/*
 * Notice in the current language with one OK button that opens the main menu.
 * GUIController.ShowNotification records no history entry, and this screen has no Escape handler;
 * ads are hidden while it is shown.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUINotification : GUIShield {
    private const string button = "OK";
    private const string textEn = "Attention! All the schemes presented may differ from original ones used in the game, though are reconstructed close to them.";
    private const string textRu = "Внимание! Все представленные схемы бронирования приблизительны и могут отличаться от оригинальных внутриигровых моделей.";
    private static string text = null;
    /// <summary>
    /// Text fills the upper half, and the button below it is centred, since 37.5 + 25 + 37.5 = 100.
    /// </summary>
    private static readonly Rect relTextRect = new Rect(12.5f, 0f, 75f, 50f);
    private static Rect absTextRect;
    private static readonly Rect relBtnRect = new Rect(37.5f, 56.25f, 25f, 12.5f);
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
    /// ShowMainMenu pushes the menu as a new entry instead of going back, so the history keeps
    /// whatever was below.
    /// </summary>
    private void OnGUI() {
        MyGUI.Label(absTextRect, text);
        if (MyGUI.Button(absBtnRect, button)) {
            GUIController.ShowMainMenu();
        }
    }

    private void OnScreenResized() {
        absTextRect = MyGUI.GetAbsoluteRect(relTextRect);
        absBtnRect = MyGUI.GetAbsoluteRect(relBtnRect);
    }

    private void OnSettingsChanged() {
        text = Settings.language == LANGUAGE.RU ? textRu : textEn;
    }
}
