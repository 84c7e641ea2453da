/*
 * Edits the track colour as an HSB value through a shared colour selector. OnEnable reloads the
 * working colour from Settings.trackColor each time the screen is shown, so edits left by an
 * earlier cancelled visit are dropped. OnGUI draws the selector and a confirm dialog. Reset
 * restores the default only in the working copy, OK writes and persists the colour, and Back
 * discards the edit.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIColorSelector : GUIShield {
	readonly static Rect relRect = new Rect(3.125f, 28.125f, 93.75f, 50.0f);

	static HSBColor curHSBColor;
	static Rect absRect;
	/// =-------------------------------------------------------------------------=
	public GUIColorSelector() {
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
	void OnEnable() {
		Main.ShowAds();
		// The colour is reloaded on every enable, not once in Start, so the screen always opens on
		// the saved value.
		curHSBColor = HSBColor.FromColor(Settings.trackColor);
	}
	/// =-------------------------------------------------------------------------=
	void OnDestroy() {
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		// The selector returns the possibly edited colour. Feeding it back in on every frame is
		// what keeps the edit across frames.
		curHSBColor = MyGUI.HSBColorSelector(absRect, Settings.language, curHSBColor, 35, 60, 2);
		int btn = MyGUI.ConfirmDialog();
		if (btn == 0) { //reset
			// Only the working copy changes here. Settings are untouched until OK.
			curHSBColor = HSBColor.FromColor(Settings.defaultTrackColor);
		} else if (btn == 1) { //ok
			// The colour is assigned first, then applied, then saved, and only then does the
			// screen go back.
			Settings.trackColor = curHSBColor.ToColor();
			Settings.ApplyChanges();
			Settings.Save();
			GUIController.GoBack();
		} else if (btn == 2) { //back
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnScreenResized() {
		absRect = MyGUI.GetAbsoluteRect(relRect);
	}
}
