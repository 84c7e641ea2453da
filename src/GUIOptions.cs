/*
 * The top options menu, with five buttons that open the language, crosshair, colour and other
 * settings screens or go back. Its labels follow the language setting through Settings.OnChange,
 * and its rectangle follows screen resizes. Start fills both before subscribing, and OnDestroy
 * removes both subscriptions.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIOptions : GUIShield {
	readonly static string[] btnTextEn = { "Language", "Crosshair", "Color scheme", "Other", "Back" };
	readonly static string[] btnTextRu = { "Язык", "Прицел", "Цветовая схема", "Прочее", "Назад" };
	static string[] btnText;
	/// <summary>
	/// For five buttons the height is 12.5 × 5 = 62.5 and the top is (100 - 62.5) / 2 = 18.75,
	/// which centres the column.
	/// </summary>
	readonly static Rect relRect =
		new Rect(37.5f, (100.0f - 12.5f * btnTextEn.Length) / 2.0f, 25.0f, 12.5f * btnTextEn.Length);

	static Rect absRect;
	/// =-------------------------------------------------------------------------=
	public GUIOptions() {
	}
	/// =-------------------------------------------------------------------------=
	void Awake() {
		useGUILayout = false;
	}
	/// =-------------------------------------------------------------------------=
	void Start() {
		// The handlers are run directly first, so btnText is not null on the first OnGUI.
		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;

		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}
	/// =-------------------------------------------------------------------------=
	void OnEnable() {
		Main.ShowAds();
	}
	/// =-------------------------------------------------------------------------=
	void OnDestroy() {
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
		Settings.OnChange -= OnSettingsChanged;
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		// The index dispatch below relies on both label arrays keeping the same button order.
		int btn = MyGUI.SelectionGrid(absRect, -1, btnText, 1);
		if (btn == 0) { // Language
			GUIController.ShowLanguageSelector();
		} else if (btn == 1) { // Crosshair
			GUIController.ShowCrosshairOptions();
		} else if (btn == 2) { //Color scheme
			GUIController.ShowColorOptions();
		} else if (btn == 3) { //Other
			GUIController.ShowOtherOptions();
		} else if (btn == 4) { //Back
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnSettingsChanged() {
		btnText = (Settings.language == LANGUAGE.RU) ? btnTextRu : btnTextEn;
	}
	/// =-------------------------------------------------------------------------=
	void OnScreenResized() {
		absRect = MyGUI.GetAbsoluteRect(relRect);
	}
}
