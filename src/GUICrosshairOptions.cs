/*
 * Edits the crosshair size, holder size and crosshair side while showing a live CrosshairGroup
 * preview. OnEnable copies the current settings into static working fields and reshapes the
 * preview to match them. Each control in OnGUI updates its working field and the preview at once,
 * and Settings receive the working values only on OK. OnDisable hides the preview, and a screen
 * resize recomputes every rectangle and moves the preview back to its relative position.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUICrosshairOptions : GUIShield {
	readonly static string cSliderTextEn = "Crosshair size:";
	readonly static string cSliderTextRu = "Размер прицела:";
	static string cSliderText = null;
	readonly static Rect relCrosshairSliderRect = new Rect(3.125f, 15.625f, 66.875f, 12.5f);
	static Rect absCrosshairSliderRect;
	/// <summary>
	/// Working copy of the crosshair size. It is reloaded from Settings on each enable.
	/// </summary>
	static int crosshairSize;

	readonly static string hSliderTextEn = "Holder size:";
	readonly static string hSliderTextRu = "Размер ручки:";
	static string hSliderText = null;
	readonly static Rect relHolderSliderRect = new Rect(3.125f, 28.125f, 66.875f, 12.5f);
	static Rect absHolderSliderRect;
	static float holderSize;

	readonly static string cPosTitleEn = "Crosshair position:";
	readonly static string cPosTitleRu = "Положение прицела:";
	static string cPosTitle = null;
	readonly static Rect relPosTitleRect = new Rect(3.125f, 46.875f, 25.0f, 12.5f);
	static Rect absPosTitleRect;

	readonly static string[] cPosTextEn = { "Left", "Right" };
	readonly static string[] cPosTextRu = { "Слева", "Справа" };
	static string[] cPosText = null;
	readonly static Rect relCrosshairPosRect = new Rect(28.125f, 46.875f, 25.0f, 12.5f);
	static Rect absCrosshairPosRect;
	static int crosshairPos;

	/// <summary>
	/// The preview is created on the first enable and kept in this static field for later visits.
	/// It is only hidden when the screen is disabled.
	/// </summary>
	static CrosshairGroup cg = null;
	readonly static Vector2 relCgPos = new Vector2(85.0f, 50.0f);
	/// =-------------------------------------------------------------------------=
	public GUICrosshairOptions() {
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
		crosshairSize = Settings.crosshairSize;
		holderSize = Settings.holderSize;
		crosshairPos = (int)Settings.crosshairPos;

		// Create receives the saved settings. The calls that follow reapply the working values
		// anyway.
		if (cg == null) {
			cg = CrosshairGroup.Create(
				relCgPos, Settings.holderSize, Settings.crosshairSize, Settings.crosshairPos);
			if (cg == null) {
				// A failed preview creation is treated as fatal.
				Main.Terminate("ERROR: Failed to create crosshair group.");
			}
		}

		// This runs on every enable because a preview that was cached by an earlier cancelled
		// visit may still show the unsaved values.
		cg.ResizeHolder(holderSize);
		cg.ResizeCrosshair(crosshairSize);
		cg.SetCrosshairPos((CROSSHAIR_POS)crosshairPos);
		cg.Move(relCgPos);
		cg.Show();
	}
	/// =-------------------------------------------------------------------------=
	void OnDisable() {
		if (cg != null) {
			cg.Hide();
		}
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		// The bounds and step come from Settings. Comparing against the old value makes the
		// preview resize only when the slider actually moves.
		int newCrosshairSize = MyGUI.HorizontalSlider(
			absCrosshairSliderRect, cSliderText, 30, 65,
			crosshairSize, Settings.minCrosshairSize, Settings.maxCrosshairSize, Settings.crosshairSizeStep, crosshairSize);
		if (newCrosshairSize != crosshairSize) {
			crosshairSize = newCrosshairSize;
			cg.ResizeCrosshair(crosshairSize);
		}

		// The slider result is compared exactly as a float. When the holder changes size, Move is
		// issued again, as it is in the reset path and in OnEnable.
		float newHolderSize = MyGUI.HorizontalSlider(
			absHolderSliderRect, hSliderText, 30, 65,
			holderSize, Settings.minHolderSize, Settings.maxHolderSize, 2, null, 0.01f);
		if (newHolderSize != holderSize) {
			holderSize = newHolderSize;
			cg.ResizeHolder(holderSize);
			cg.Move(relCgPos);
		}

		MyGUI.LabelRight(absPosTitleRect, cPosTitle);
		// The selected index is cast straight to CROSSHAIR_POS, so the label order (Left, Right)
		// must match that enum's values.
		int newCrosshairPos = MyGUI.SelectOne(absCrosshairPosRect, crosshairPos, cPosText, 2);
		if (newCrosshairPos != crosshairPos) {
			crosshairPos = newCrosshairPos;
			cg.SetCrosshairPos((CROSSHAIR_POS)crosshairPos);
		}

		int btn = MyGUI.ConfirmDialog();
		// Reset moves the working values and the preview to the defaults. The working values are
		// not copied into Settings here, because that happens only on OK.
		if (btn == 0) { //reset
			crosshairSize = Settings.defaultCrosshairSize;
			holderSize = Settings.defaultHolderSize;
			crosshairPos = (int)Settings.defaultCrosshairPos;
			cg.ResizeHolder(holderSize);
			cg.ResizeCrosshair(crosshairSize);
			cg.Move(relCgPos);
			cg.SetCrosshairPos((CROSSHAIR_POS)crosshairPos);

			Settings.ApplyChanges();
			Settings.Save();
		} else if (btn == 1) { //ok
			// All three working values are committed together, then applied and saved before the
			// screen goes back.
			Settings.crosshairSize = crosshairSize;
			Settings.holderSize = holderSize;
			Settings.crosshairPos = (CROSSHAIR_POS)crosshairPos;
			Settings.ApplyChanges();
			Settings.Save();
			GUIController.GoBack();
		} else if (btn == 2) { //back
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnSettingsChanged() {
		// Any language other than Russian falls back to English.
		if (Settings.language == LANGUAGE.RU) {
			cSliderText = cSliderTextRu;
			hSliderText = hSliderTextRu;
			cPosTitle = cPosTitleRu;
			cPosText = cPosTextRu;
		} else {
			cSliderText = cSliderTextEn;
			hSliderText = hSliderTextEn;
			cPosTitle = cPosTitleEn;
			cPosText = cPosTextEn;
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnScreenResized() {
		absCrosshairSliderRect = MyGUI.GetAbsoluteRect(relCrosshairSliderRect);
		absHolderSliderRect = MyGUI.GetAbsoluteRect(relHolderSliderRect);
		absCrosshairPosRect = MyGUI.GetAbsoluteRect(relCrosshairPosRect);
		absPosTitleRect = MyGUI.GetAbsoluteRect(relPosTitleRect);
		// cg is still null if a resize arrives before the first enable.
		if (cg != null) {
			cg.Move(relCgPos);
		}
	}
}
