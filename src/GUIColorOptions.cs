/*
 * Shows a one-column menu of four buttons that opens the armor, spaced-armor or chassis colour
 * screen, or goes back. The button labels are chosen by language whenever settings change, and the
 * button rectangle is recomputed from its relative form whenever the screen is resized. Start runs
 * both handlers once before subscribing to the events, and OnDestroy unsubscribes from both.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIColorOptions : GUIShield {
	readonly static string[] btnTextEn = { "Armor", "Spaced armor", "Chassis", "Back" };
	readonly static string[] btnTextRu = { "Броня", "Экраны", "Ходовая", "Назад" };
	static string[] btnText = null;
	/// <summary>
	/// The height is 12.5 per button and the top centres the column within 100 units. With four
	/// buttons the height is 50 and the top is (100 - 50) / 2 = 25. The height is sized from the
	/// English array, so the Russian array must keep the same length.
	/// </summary>
	readonly static Rect relRect =
		new Rect(37.5f, (100.0f - 12.5f * btnTextEn.Length) / 2.0f, 25.0f, 12.5f * btnTextEn.Length);

	static Rect absRect;
	/// =-------------------------------------------------------------------------=
	public GUIColorOptions() {
	}
	/// =-------------------------------------------------------------------------=
	void Awake() {
		useGUILayout = false;
	}
	/// =-------------------------------------------------------------------------=
	void Start() {
		// Called directly so that btnText and absRect are filled before the first OnGUI. Until
		// then btnText is null.
		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}
	/// =-------------------------------------------------------------------------=
	void OnDestroy() {
		Settings.OnChange -= OnSettingsChanged;
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}
	/// =-------------------------------------------------------------------------=
	void OnEnable() {
		Main.ShowAds();
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		// The grid is drawn with -1 selected, so no button stays highlighted. Any result outside 0
		// to 3 does nothing.
		int btn = MyGUI.SelectionGrid(absRect, -1, btnText, 1);
		if (btn == 0) {
			GUIController.ShowArmorColorSelector();
		} else if (btn == 1) {
			GUIController.ShowScreenColorSelector();
		} else if (btn == 2) {
			GUIController.ShowColorSelector();
		} else if (btn == 3) {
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
