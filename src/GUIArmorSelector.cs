/*
 * Lists the current model's armor thicknesses as a grid of colored buttons, plus a hide/show-all
 * button and OK. Each press toggles that thickness on the model and greys or recolors its button.
 * All state is static and cached per model: OnEnable rebuilds labels and palettes only when
 * Main.curModelGO has changed, and otherwise only refreshes colors after a hue range change. The
 * layout is tied to GUIObserver, whose armor button rect gives the position of the bottom buttons;
 * the grid is stacked directly above that row.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
[RequireComponent(typeof(GUIObserver))]
public class GUIArmorSelector : GUIShield
{
	private const string btnArmorHideEn = "Hide all";
	private const string btnArmorShowEn = "Show all";
	private static string[] btnArmorEn = { btnArmorHideEn, "OK" };

	private const string btnArmorHideRu = "Скрыть всю";
	private const string btnArmorShowRu = "Показать всю";
	private static string[] btnArmorRu = { btnArmorHideRu, "OK" };

	private static readonly Rect relativeRect = new Rect(3.125f, 84.375f, 93.75f, 12.5f);
	private static Rect absoluteRect;
	private static readonly float btnRelWidth = relativeRect.width / 7.0f;
	private static Rect absBtnArmorRect;
	private static int xCount = 0;
	
	private static string[] btnArmor = null;
	private static string btnArmorHide = null;
	private static string btnArmorShow = null;

	private static GameObject curModelGO = null;

	private static string[] armorThicknessButton = null;
	private static Color[] armorButtonColor = null;
	/// <summary>
	/// Working copy of armorButtonColor: a button showing unshadeColor means its thickness is
	/// hidden, and any other color means it is shown.
	/// </summary>
	private static Color[] curArmorButtonColor = null;
	private static Color unshadeColor = Color.gray;
	private static float[] thickness = null;

	private static HueRange curHueRange;

	void Awake()
	{
		useGUILayout = false;
		
		curHueRange = Settings.hueRange;

		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	private void OnEnable()
	{
		Main.HideAds();

		if (curModelGO != Main.curModelGO)
		{
			thickness = Main.GetArmorThicknessArray();
			if (thickness == null)
				Main.Terminate("'thickness' is null.");

			armorThicknessButton = GUIObserver.FloatArrayToStringArray(thickness);
			if (armorThicknessButton == null)
				Main.Terminate("'armorThicknessButton' is null.");

			armorButtonColor = Global.GenArmorPalette(thickness, Settings.hueRange);
			// A separate copy, so greying buttons never alters the base palette needed to restore
			// them.
			curArmorButtonColor = CopyOf(armorButtonColor);

			if (armorButtonColor == null || curArmorButtonColor == null)
				Main.Terminate("'armorButtonColor' and/or 'curArmorButtonColor' are/is null.");

			curModelGO = Main.curModelGO;

			// A new model starts with everything shown.
			btnArmor[0] = btnArmorHide;
		}
		else if (curHueRange != Settings.hueRange)
		{
			curHueRange = Settings.hueRange;

			Global.GenArmorPalette(curHueRange, ref armorButtonColor);

			// Buttons that are currently grey keep their grey, so hidden thicknesses stay marked
			// as hidden under the new palette.
			for (int i = 0; i < curArmorButtonColor.Length; ++i)
				if(curArmorButtonColor[i] != unshadeColor)
					curArmorButtonColor[i] = armorButtonColor[i];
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
		int id = MyGUI.ColoredGrid(absoluteRect, armorThicknessButton, xCount, curArmorButtonColor);

		if(id != -1)
		{
			// The grid index is used directly on this array, so it must list thicknesses in the
			// same order as the array that built the buttons.
			float[] armorArray = Main.GetArmorThicknessArray();

			if (armorArray != null)
			{
				if (curArmorButtonColor[id] == armorButtonColor[id])
					curArmorButtonColor[id] = unshadeColor;
				else
					curArmorButtonColor[id] = armorButtonColor[id];

				Main.SwitchArmor(armorArray[id]);
			}
		}
		
		id = MyGUI.SelectionGrid(absBtnArmorRect, -1, btnArmor, 2);
		if(id == 0)
		{
			// The label text doubles as the hide/show-all state flag.
			if (btnArmor[0] == btnArmorHide)
				HideAllArmor();
			else
				ShowAllArmor();
		}
		else if(id == 1)
		{
			GUIController.GoBack();
		}
	}

	void OnScreenResized()
	{
		if (armorThicknessButton != null && armorThicknessButton.Length > 0)
		{
			// Keeps the grid roughly square: with 5 thicknesses xCount is 3, and 5 / 3 = 1 plus a
			// remainder row gives yCount 2.
			xCount = GUIObserver.GetColsCount(armorThicknessButton.Length);
			int yCount = armorThicknessButton.Length / xCount;
			if (armorThicknessButton.Length % xCount != 0) yCount += 1;

			// Starts yCount row heights above the bottom row, so the grid grows upward; its x is
			// replaced below by the armor button's x.
			Rect rect = new Rect(relativeRect.x + btnRelWidth * 2.0f, relativeRect.y - yCount * relativeRect.height, btnRelWidth * xCount, yCount * relativeRect.height);
			absoluteRect = MyGUI.GetAbsoluteRect(rect);

			absBtnArmorRect = GUIObserver.GetArmorButtonRect();
			// Two button widths wide, one for each label in btnArmor.
			absBtnArmorRect.width = GUIController.GetAbsoluteSize(btnRelWidth, Screen.width) * 2.0f;

			absoluteRect.x = absBtnArmorRect.x;
		}
	}

	void OnSettingsChanged()
	{
		// The label is the hide/show-all state, so it is carried over to the new language.
		bool allHidden = btnArmor != null && btnArmor[0] == btnArmorShow;
		if (Settings.language == LANGUAGE.RU)
		{
			btnArmor = btnArmorRu;
			btnArmorHide = btnArmorHideRu;
			btnArmorShow = btnArmorShowRu;
		}
		else
		{
			btnArmor = btnArmorEn;
			btnArmorHide = btnArmorHideEn;
			btnArmorShow = btnArmorShowEn;
		}
		btnArmor[0] = allHidden ? btnArmorShow : btnArmorHide;

		// Thickness labels carry the unit suffix, so they are rebuilt after a language change.
		if(armorThicknessButton != null)
		{
			string[] stringArray = GUIObserver.FloatArrayToStringArray(thickness);
			if(stringArray == null)
			{
				DevDebug.Log("ERROR: Failed to generate string array.");
				return;
			}

			armorThicknessButton = stringArray;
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

	private void ShowAllArmor()
	{
		if (curArmorButtonColor == null || armorButtonColor == null)
			return;

		Main.UnshadeAllArmor();

		for (int i = 0; i < curArmorButtonColor.Length; ++i)
			curArmorButtonColor[i] = armorButtonColor[i];
		
		btnArmor[0] = btnArmorHide;
	}

	private void HideAllArmor()
	{
		if (curArmorButtonColor == null || armorButtonColor == null)
			return;

		Main.ShadeAllArmor();

		for (int i = 0; i < curArmorButtonColor.Length; ++i)
			curArmorButtonColor[i] = unshadeColor;

		btnArmor[0] = btnArmorShow;
	}
}
