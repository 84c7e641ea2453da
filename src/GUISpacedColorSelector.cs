/*
 * Edits the hue of the spaced-armor colour. The user can pick it from three presets or set it with
 * a 0–1 slider, and the screen shows a row of eight sample colours for fixed thicknesses. Every
 * hue change calls UpdateSampleColors, which refills the shared sample array through
 * Global.GenScreenPalette. OnEnable starts from the saved hue. OK stores a new ArmorScreenColor
 * built from the current hue, while reset changes only the working hue.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUISpacedColorSelector : GUIShield {
	readonly static Rect relPresetRect = new Rect(3.125f, 15.625f, 93.75f, 12.5f);
	/// <summary>
	/// SpacedGrid is given four cells. The fourth cell has no text and a false mask entry.
	/// </summary>
	readonly static bool[] presetMask = { true, true, true, false };
	readonly static string[] presetTextEn = { "Azure", "Fuchsia", "Violet", null };
	readonly static string[] presetTextRu = { "Лазурь", "Фуксия", "Фиалка", null };
	/// <summary>
	/// This is an instance field, unlike the other state here. It is set from Start through
	/// OnSettingsChanged.
	/// </summary>
	string[] presetText;
	static Rect absPresetRect;

	/// <summary>
	/// Must equal the number of entries in sampleThickness, which is eight.
	/// </summary>
	const int nSamples = 8;
	readonly static float[] sampleThickness = { 0, 5, 15, 30, 50, 75, 105, 140 };
	/// <summary>
	/// Allocated on first use and then refilled in place.
	/// </summary>
	static Color[] sampleColor;
	readonly static Rect relSampleRect = new Rect(3.125f, 40.625f, 93.75f, 12.5f);
	static Rect absSampleRect;

	readonly static Rect relSliderRect = new Rect(3.125f, 59.375f, 93.75f, 12.5f);
	static Rect absSliderRect;

	static float curHue;
	/// =-------------------------------------------------------------------------=
	public GUISpacedColorSelector() {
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
		curHue = Settings.armorScreenColor.hue;
		UpdateSampleColors(curHue);
	}
	/// =-------------------------------------------------------------------------=
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnGUI() {
		int presetSelected = MyGUI.SpacedGrid(absPresetRect, presetText, presetMask.Length, presetMask);
		if (presetSelected == 0) {
			// The presets are fractions of 60. Here 35 / 60 ≈ 0.583, and the others are 50 / 60 ≈
			// 0.833 and 45 / 60 = 0.75.
			curHue = 35.0f / 60.0f;
			UpdateSampleColors(curHue);
		} else if (presetSelected == 1) {
			curHue = 50.0f / 60.0f;
			UpdateSampleColors(curHue);
		} else if (presetSelected == 2) {
			curHue = 45.0f / 60.0f;
			UpdateSampleColors(curHue);
		}

		// The slider covers the full hue range from 0 to 1. The samples are regenerated only when
		// the value actually changes.
		float newHue = MyGUI.HorizontalSlider(absSliderRect, curHue, 0.0f, 1.0f, 0.0f);
		if (newHue != curHue) {
			curHue = newHue;
			UpdateSampleColors(curHue);
		}

		MyGUI.ColoredSamples(absSampleRect, nSamples, sampleColor);

		int btn = MyGUI.ConfirmDialog();
		if (btn == 0) { //reset
			curHue = Settings.defaultArmorScreenColor.hue;
			UpdateSampleColors(curHue);
		} else if (btn == 1) { //ok
			Settings.armorScreenColor = new ArmorScreenColor(curHue);
			Settings.ApplyChanges();
			Settings.Save();
			GUIController.GoBack();
		} else if (btn == 2) { //back
			GUIController.GoBack();
		}
	}
	/// =-------------------------------------------------------------------------=
	void OnSettingsChanged() {
		presetText = (Settings.language == LANGUAGE.RU) ? presetTextRu : presetTextEn;
	}
	/// =-------------------------------------------------------------------------=
	void OnScreenResized() {
		absPresetRect = MyGUI.GetAbsoluteRect(relPresetRect);
		absSampleRect = MyGUI.GetAbsoluteRect(relSampleRect);
		absSliderRect = MyGUI.GetAbsoluteRect(relSliderRect);
	}
	/// =-------------------------------------------------------------------------=
	static void UpdateSampleColors(float hue) {
		// The array is created once and reused by every later call.
		if (sampleColor == null) {
			sampleColor = new Color[nSamples];
			if (sampleColor == null) {
				DevDebug.Log("ERROR: Out of memory.");
				return;
			}
		}

		// Fills sampleColor in place with one colour for each thickness, using the armour colour
		// built from this hue.
		Global.GenScreenPalette(sampleThickness, new ArmorScreenColor(hue), ref sampleColor);
	}
}
