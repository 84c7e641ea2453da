/*
 * Offers a choice between Russian and English and saves the choice at once. The two labels are
 * fixed and are not switched by language, so this screen does not subscribe to Settings.OnChange.
 * A click sets the language, applies and saves it, and goes back.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUILanguageSelector : GUIShield {
	/// <summary>
	/// Each label is written in its own language. Index 0 maps to Russian and index 1 maps to
	/// English.
	/// </summary>
	readonly static string[] button = { "Русский", "English" };
	/// <summary>
	/// Unlike the other menus the top is fixed at 37.5 and is not centred. With two buttons the
	/// height is 25.
	/// </summary>
	readonly static Rect relativeRect = new Rect(37.5f, 37.5f, 25.0f, 12.5f * button.Length);

	static Rect absoluteRect;
	/// =-------------------------------------------------------------------------=
	public GUILanguageSelector() {
	}
	/// =-------------------------------------------------------------------------=
	void Awake() {
		useGUILayout = false;
	}
	/// =-------------------------------------------------------------------------=
	void Start() {
		OnScreenResized();
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnEnable() {
		Main.ShowAds();
	}
	/// =-------------------------------------------------------------------------=
	void OnDestroy() {
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		int btn = MyGUI.SelectionGrid(absoluteRect, -1, button, 1);
		// -1 means nothing was clicked in this frame.
		if (btn != -1) {
			Settings.language = (btn == 0) ? LANGUAGE.RU : LANGUAGE.EN;
			Settings.ApplyChanges();
			Settings.Save();
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnScreenResized() {
		absoluteRect = MyGUI.GetAbsoluteRect(relativeRect);
	}
}
