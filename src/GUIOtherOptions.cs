/*
 * Edits the zoom speed, the rotation speed and the never-sleep flag. OnEnable copies these from
 * Settings into static working fields, and OnGUI edits those working fields directly through two
 * sliders and a toggle. Settings receive the values only on OK, after which they are applied,
 * saved and the screen goes back. Labels follow the language setting, and rectangles follow screen
 * resizes.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIOtherOptions : GUIShield {
	const string zoomSpeedTextEn = "Zoom speed:";
	const string zoomSpeedTextRu = "Скорость зума:";
	static string zoomSpeedText = null;
	readonly static Rect relZoomRect = new Rect(3.125f, 28.125f, 93.75f, 12.5f);
	static Rect absZoomRect;
	/// <summary>
	/// Working copy of the zoom speed, reloaded from Settings on each enable.
	/// </summary>
	static float zoomSpeed = 0.0f;

	const string rotSpeedTextEn = "Rotaton speed:";
	const string rotSpeedTextRu = "Скорость вращения:";
	static string rotSpeedText = null;
	readonly static Rect relRotRect = new Rect(3.125f, 40.625f, 93.75f, 12.5f);
	static Rect absRotRect;
	static float rotSpeed = 0.0f;

	const string sleepTextEn = "Never sleep";
	const string sleepTextRu = "Не гасить экран";
	static string sleepText = null;
	readonly static Rect relSleepRect = new Rect(3.125f, 53.125f, 96.875f, 12.5f);
	static Rect absSleepRect;
	static bool neverSleep = false;
	/// =-------------------------------------------------------------------------=
	public GUIOtherOptions() {
	}
	/// =-------------------------------------------------------------------------=
	void Awake() {
		useGUILayout = false;
	}
	/// =-------------------------------------------------------------------------=
	void Start() {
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
		zoomSpeed = Settings.zoomSpeed;
		// Only the X rotation speed is read. On OK the single value is written to both X and Y.
		rotSpeed = Settings.rotSpeedX;
		neverSleep = Settings.neverSleep;
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		// No change check is needed here, because nothing else has to react while the slider is
		// dragged.
		zoomSpeed = MyGUI.HorizontalSlider(absZoomRect, zoomSpeedText,
			30, 55, zoomSpeed, Settings.minZoomSpeed, Settings.maxZoomSpeed, 1, null, 0.1f);
		rotSpeed = MyGUI.HorizontalSlider(absRotRect, rotSpeedText,
			30, 55, rotSpeed, Settings.minRotSpeed, Settings.maxRotSpeed, 0, null, 1.0f);
		// The toggle returns the new flag state, and that state is stored straight back into the
		// working field.
		neverSleep = MyGUI.RadioButtonLeft(absSleepRect, sleepText, 30, neverSleep);

		int btn = MyGUI.ConfirmDialog();
		// Only the working copies go back to their defaults, with never-sleep turned off. The
		// Settings fields themselves are not assigned here.
		if (btn == 0) { //reset
			zoomSpeed = Settings.defaultZoomSpeed;
			rotSpeed = Settings.defaultRotSpeed;
			neverSleep = false;
			Settings.ApplyChanges();
			Settings.Save();
		} else if (btn == 1) { //ok
			Settings.zoomSpeed = zoomSpeed;
			// A chained assignment gives both rotation axes the same speed.
			Settings.rotSpeedX = Settings.rotSpeedY = rotSpeed;
			Settings.neverSleep = neverSleep;
			Settings.ApplyChanges();
			Settings.Save();
			GUIController.GoBack();
		} else if (btn == 2) { //back
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnSettingsChanged() {
		if (Settings.language == LANGUAGE.RU) {
			zoomSpeedText = zoomSpeedTextRu;
			rotSpeedText = rotSpeedTextRu;
			sleepText = sleepTextRu;
		} else {
			zoomSpeedText = zoomSpeedTextEn;
			rotSpeedText = rotSpeedTextEn;
			sleepText = sleepTextEn;
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnScreenResized() {
		absZoomRect = MyGUI.GetAbsoluteRect(relZoomRect);
		absRotRect = MyGUI.GetAbsoluteRect(relRotRect);
		absSleepRect = MyGUI.GetAbsoluteRect(relSleepRect);
	}
}
