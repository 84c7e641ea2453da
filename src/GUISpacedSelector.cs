/*
 * Spaced armor counterpart of the armor selector: a colored grid of the model's spaced armor
 * thicknesses, plus hide/show-all and OK. Each press toggles that plate and greys or recolors its
 * button. UpdateData builds the static data for each model, either when the screen is enabled for
 * a new model or on demand when GUIObserver calls ShowAllSpaced or HideAllSpaced before this
 * screen has opened. The bottom buttons sit on GUIObserver's second toolbar slot, and the grid is
 * stacked above them.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUISpacedSelector : GUIShield
{
	private const string btnSpacedHideEn = "Hide all";
	private const string btnSpacedShowEn = "Show all";
	private static string[] btnSpacedEn = { btnSpacedHideEn, "OK" };

	private const string btnSpacedHideRu = "Скрыть все";
	private const string btnSpacedShowRu = "Показать все";
	private static string[] btnSpacedRu = { btnSpacedHideRu, "OK" };

	private static readonly Rect relativeRect = new Rect(3.125f, 84.375f, 93.75f, 12.5f);
	private static readonly float btnRelWidth = relativeRect.width / 7.0f;
	
	private static string[] btnSpaced = null;
	private static string btnSpacedHide = null;
	private static string btnSpacedShow = null;

	private static GameObject curModelGO = null;

	private static string[] spacedThicknessButton = null;
	private static Color[] spacedButtonColor = null;
	private static Color[] curSpacedButtonColor = null;
	private static Color unshadeColor = Color.gray;
	private static float[] thickness = null;

	private static ArmorScreenColor curSpacedColor;

	/// <summary>
	/// Grid size set by UpdateData; both stay 0 until then, which gives a zero-sized grid rect.
	/// </summary>
	private static int xCount;
	private static int yCount;
	private static Rect absRect;
	private static Rect absBtnSpacedRect;

	void Awake()
	{
		useGUILayout = false;

		curSpacedColor = Settings.armorScreenColor;
		
		// No layout is computed here, because the grid size is unknown until UpdateData runs from
		// OnEnable or from the public show/hide methods.
		OnSettingsChanged();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	private void OnEnable()
	{
		Main.HideAds();

		if (curModelGO != Main.curModelGO)
		{
			UpdateData();
		}
		else if (curSpacedColor != Settings.armorScreenColor)
		{
			curSpacedColor = Settings.armorScreenColor;

			Global.GenSpacedPalette(curSpacedColor, ref spacedButtonColor);

			for (int i = 0; i < curSpacedButtonColor.Length; ++i)
				if (curSpacedButtonColor[i] != unshadeColor)
					curSpacedButtonColor[i] = spacedButtonColor[i];
		}

		OnScreenResized();
	}

	void OnDestroy()
	{
		Settings.OnChange -= OnSettingsChanged;
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			GUIController.GoBack();
	}

	void OnGUI()
	{
		int id = MyGUI.ColoredGrid(absRect, spacedThicknessButton, xCount, curSpacedButtonColor);

		if (id != -1)
		{
			float[] spacedArray = Main.GetScreenThicknessArray();

			if (spacedArray != null)
			{
				// Grey means hidden: each press swaps between grey and the base palette color,
				// then passes that thickness to Main.SwitchScreen.
				if (curSpacedButtonColor[id] == spacedButtonColor[id])
					curSpacedButtonColor[id] = unshadeColor;
				else
					curSpacedButtonColor[id] = spacedButtonColor[id];

				Main.SwitchScreen(spacedArray[id]);
			}
		}

		id = MyGUI.SelectionGrid(absBtnSpacedRect, -1, btnSpaced, 2);
		if (id == 0)
		{
			if (btnSpaced[0] == btnSpacedHide)
				HideAllSpaced();
			else
				ShowAllSpaced();
		}
		else if (id == 1)
		{
			GUIController.GoBack();
		}
	}

	void OnScreenResized()
	{
		// Stacked yCount rows above the bottom row; its x is then replaced by the spaced button's
		// x.
		Rect rect = new Rect(relativeRect.x + btnRelWidth * 3.0f, relativeRect.y - yCount * relativeRect.height, btnRelWidth * xCount, yCount * relativeRect.height);
		absRect = MyGUI.GetAbsoluteRect(rect);

		absBtnSpacedRect = GUIObserver.GetSpacedButtonRect();
		absBtnSpacedRect.width = MyGUI.GetAbsoluteSize(btnRelWidth, Screen.width) * 2.0f;

		absRect.x = absBtnSpacedRect.x;
	}

	private void OnSettingsChanged()
	{
		// The label is the hide/show-all state, so it is carried over to the new language.
		bool allHidden = btnSpaced != null && btnSpaced[0] == btnSpacedShow;
		if (Settings.language == LANGUAGE.RU)
		{
			btnSpaced = btnSpacedRu;
			btnSpacedHide = btnSpacedHideRu;
			btnSpacedShow = btnSpacedShowRu;
		}
		else
		{
			btnSpaced = btnSpacedEn;
			btnSpacedHide = btnSpacedHideEn;
			btnSpacedShow = btnSpacedShowEn;
		}
		btnSpaced[0] = allHidden ? btnSpacedShow : btnSpacedHide;

		if (spacedThicknessButton != null)
		{
			// The overload with a language argument is used so the suffix follows the new language
			// without relying on GUIObserver's handler having run first.
			string[] stringArray = GUIObserver.FloatArrayToStringArray(thickness, Settings.language);
			if (stringArray == null)
			{
				DevDebug.Log("ERROR: Failed to generate string array.");
				return;
			}

			spacedThicknessButton = stringArray;
		}
	}

	private static Color[] CopyOf(Color[] source)
	{
		if (source == null)
			return null;

		Color[] dest = new Color[source.Length];
		if (dest == null)
			return null;

		source.CopyTo(dest, 0);

		return dest;
	}

	private static void UpdateData()
	{
		thickness = Main.GetScreenThicknessArray();
		if (thickness == null)
			Main.Terminate("'thickness' is null.");

		spacedThicknessButton = GUIObserver.FloatArrayToStringArray(thickness);
		if (spacedThicknessButton == null)
			Main.Terminate("'armorThicknessButton' is null.");

		spacedButtonColor = Global.GenScreenPalette(thickness, Settings.armorScreenColor);
		// Copied so that greying buttons leaves the base palette intact for restoring.
		curSpacedButtonColor = CopyOf(spacedButtonColor);

		if (spacedButtonColor == null || curSpacedButtonColor == null)
			Main.Terminate("'armorButtonColor' and/or 'curArmorButtonColor' are/is null.");

		// Uses the same near-square layout as the armor grid: 10 plates give xCount 4 and yCount
		// 3.
		xCount = GUIObserver.GetColsCount(spacedThicknessButton.Length);
		yCount = spacedThicknessButton.Length / xCount;

		if (spacedThicknessButton.Length % xCount != 0)
			yCount++;

		// Recorded last, so a later OnEnable for the same model skips the rebuild.
		curModelGO = Main.curModelGO;
	}

	public void ShowAllSpaced()
	{
		// Builds the data on demand when GUIObserver calls this before the screen has been
		// enabled; the second check stops if the data is still missing.
		if (curSpacedButtonColor == null || spacedButtonColor == null)
			UpdateData();

		if (curSpacedButtonColor == null || spacedButtonColor == null)
			return;

		Main.ShowAllSpaced();

		for (int i = 0; i < curSpacedButtonColor.Length; ++i)
			curSpacedButtonColor[i] = spacedButtonColor[i];

		// The label flips with the state, so this screen's own hide/show-all button agrees with
		// the change.
		btnSpaced[0] = btnSpacedHide;
	}

	public void HideAllSpaced()
	{
		if (curSpacedButtonColor == null || spacedButtonColor == null)
			UpdateData();

		if (curSpacedButtonColor == null || spacedButtonColor == null)
			return;

		Main.HideAllSpaced();

		for (int i = 0; i < curSpacedButtonColor.Length; ++i)
			curSpacedButtonColor[i] = unshadeColor;

		btnSpaced[0] = btnSpacedShow;
	}
}
