/*
 * Draws the bottom toolbar of the 3D model view: a back button, an options icon and a row of six
 * buttons. The six buttons open the armor and spaced armor selectors, toggle spaced armor, chassis
 * and gun visibility, or open the shell selector. The toggle buttons keep their state in their own
 * label text. Static helpers let the two selectors format thickness labels, size their grids and
 * align with this toolbar's first and second buttons.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
[RequireComponent(typeof(GUISpacedSelector))]
public class GUIObserver : GUIShield
{
	private const string hideScreensEn = "Hide spaced armor";
	private const string showScreensEn = "Show spaced armor";
	private const string hideChassisEn = "Hide chassis";
	private const string showChassisEn = "Show chassis";
	private const string hideGunEn = "Hide gun";
	private const string showGunEn = "Show gun";
	private const string mmPostfixEn = "mm";
	private static string[] buttonEn = { "Armor", "Spaced armor", hideScreensEn, hideChassisEn,
			hideGunEn, "Choose shell" };

	private const string hideScreensRu = "Скрыть экраны";
	private const string showScreensRu = "Показать экраны";
	private const string hideChassisRu = "Скрыть ходовую";
	private const string showChassisRu = "Показать ходовую";
	private const string hideGunRu = "Скрыть орудие";
	private const string showGunRu = "Показать орудие";
	private const string mmPostfixRu = "мм";
	private static string[] buttonRu = { "Броня", "Экран", hideScreensRu, hideChassisRu,
			hideGunRu, "Выбрать снаряд" };

	private static string[] button = null;
	private static string hideScreens = null;
	private static string showScreens = null;
	private static string hideChassis = null;
	private static string showChassis = null;
	private static string hideGun = null;
	private static string showGun = null;

	private static string mmPostfix = null;

	/// <summary>
	/// Visibility for each toolbar button, in the same order as the button arrays; entries 1 and 2
	/// follow whether the model has spaced armor.
	/// </summary>
	private static bool[] showMask = { true, true, true, true, true, true };

	private static readonly Rect relativeRect = new Rect(28.125f, 84.375f, 93.75f, 12.5f);
	private static Rect absoluteRect;

	private static readonly Rect relBackRect = new Rect(3.125f, 84.375f, 12.5f, 12.5f);
	private static Rect absBackRect;

	private static readonly Rect relOptionsRect = new Rect(15.625f, 84.375f, 12.5f, 12.5f);
	private static Rect absOptionsRect;

	private static Texture optionsIcon;

	private static GUISpacedSelector spacedSelector;

	void Awake()
	{
		useGUILayout = false;
	}

	void Start()
	{
		optionsIcon = Resources.Load<Texture>("Textures/OptionsIcon");
		if(optionsIcon == null)
		{
			DevDebug.Log("ERROR: No texture 'Textures/OptionsIcon'.");
			optionsIcon = Texture2D.whiteTexture;
		}

		spacedSelector = GetComponent<GUISpacedSelector>();
		if(spacedSelector == null)
		{
			DevDebug.Log("ERROR: Required component 'GUISpacedSelector' not found.");
		}

		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	private void OnEnable()
	{
		Main.HideAds();

		if (Main.ModelHasScreen())
			showMask[1] = showMask[2] = true;
		else
			showMask[1] = showMask[2] = false;

		Main.ShowModel();
		Main.observer.enabled = true;
	}

	/// <summary>
	/// Because button refers to the current language array, only that array's toggle labels are
	/// reset to their hide wording; nothing is sent to the model here.
	/// </summary>
	private void OnDisable()
	{
		if (Settings.language == LANGUAGE.RU)
		{
			button[2] = hideScreensRu;
			button[3] = hideChassisRu;
			button[4] = hideGunRu;
		}
		else
		{
			button[2] = hideScreensEn;
			button[3] = hideChassisEn;
			button[4] = hideGunEn;
		}
	}

	void OnDestroy()
	{
		Settings.OnChange -= OnSettingsChanged;
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Leaving the viewer hides the model and disables the observer component, the same as
			// the back button below.
			Main.HideModel();
			Main.observer.enabled = false;
			GUIController.GoBack();
		}
	}

	private void OnGUI()
	{
		if(MyGUI.Button(absBackRect, "<<"))
		{
			Main.HideModel();
			Main.observer.enabled = false;
			GUIController.GoBack();
		}

		if(MyGUI.Button(absOptionsRect, optionsIcon))
		{
			// The options and shell screens open over a frozen, hidden model; the shell selector
			// unfreezes it on the way back.
			Main.Freeze();
			Main.HideModel();
			GUIController.ShowOptions();
		}

		int id = MyGUI.SpacedGrid(absoluteRect, button, button.Length, showMask);

		if (id == -1)
			return;

		if (id == 0)
		{
			GUIController.ShowArmorSelector();
		}
		else if (id == 1)
		{
			GUIController.ShowScreenSelector();
		}
		else if (id == 2)
		{
			if (Main.curModelGO != null && spacedSelector != null)
			{
				// Each toggle compares its label with the current language's hide text, so the
				// label is the only record of the current state.
				if (button[2] == hideScreens)
				{
					spacedSelector.HideAllSpaced();
					button[2] = showScreens;
				}
				else
				{
					spacedSelector.ShowAllSpaced();
					button[2] = hideScreens;
				}
			}
		}
		else if (id == 3)
		{
			if (Main.curModelGO != null)
			{
				if (button[3] == hideChassis)
				{
					// BroadcastMessage calls the named method on components of the model object
					// and its children.
					Main.curModelGO.BroadcastMessage("HideChassis");
					button[3] = showChassis;
				}
				else
				{
					Main.curModelGO.BroadcastMessage("ShowChassis");
					button[3] = hideChassis;
				}
			}
		}
		else if (id == 4)
		{
			if (Main.curModelGO != null)
			{
				if (button[4] == hideGun)
				{
					Main.curModelGO.BroadcastMessage("HideGun");
					button[4] = showGun;
				}
				else
				{
					Main.curModelGO.BroadcastMessage("ShowGun");
					button[4] = hideGun;
				}
			}
		}
		else if(id == 5)
		{
			Main.Freeze();
			Main.HideModel();
			GUIController.ShowShellSelector();
		}
	}

	public static string[] FloatArrayToStringArray(float[] f)
	{
		if (f == null || f.Length == 0)
			return null;

		string[] arrayS = new string[f.Length];
		if (arrayS == null)
			return null;

		for (int i = 0; i < f.Length; ++i)
		{
			// The number is formatted with the current culture, so 12.5 becomes "12.5mm" in
			// English; the suffix comes from the static mmPostfix set by OnSettingsChanged.
			arrayS[i] = f[i].ToString() + mmPostfix;
			if (arrayS[i] == null)
				return null;
		}

		return arrayS;
	}

	/// <summary>
	/// Takes the suffix from the given language instead of the static mmPostfix, so it does not
	/// depend on this component's language handler having run.
	/// </summary>
	public static string[] FloatArrayToStringArray(float[] f, LANGUAGE language)
	{
		if (f == null || f.Length == 0)
			return null;

		string[] arrayS = new string[f.Length];
		if (arrayS == null)
			return null;

		for (int i = 0; i < f.Length; ++i)
		{
			arrayS[i] = f[i].ToString() + (language == LANGUAGE.RU ? mmPostfixRu : mmPostfixEn);
			if (arrayS[i] == null)
				return null;
		}

		return arrayS;
	}

	private void OnSettingsChanged()
	{
		if (Settings.language == LANGUAGE.RU)
		{
			button = buttonRu;
			hideScreens = hideScreensRu;
			showScreens = showScreensRu;
			hideChassis = hideChassisRu;
			showChassis = showChassisRu;
			hideGun = hideGunRu;
			showGun = showGunRu;
			mmPostfix = mmPostfixRu;
		}
		else
		{
			button = buttonEn;
			hideScreens = hideScreensEn;
			showScreens = showScreensEn;
			hideChassis = hideChassisEn;
			showChassis = showChassisEn;
			hideGun = hideGunEn;
			showGun = showGunEn;
			mmPostfix = mmPostfixEn;
		}
	}

	private static void OnScreenResized()
	{
		absBackRect = MyGUI.GetAbsoluteRect(relBackRect);
		absBackRect.width = absBackRect.height;

		absOptionsRect = MyGUI.GetAbsoluteRect(relOptionsRect);
		absOptionsRect.width = absOptionsRect.height;
		absOptionsRect.x = absBackRect.x + absBackRect.width;

		absoluteRect = MyGUI.GetAbsoluteRect(relativeRect);
		absoluteRect.x = absOptionsRect.x + absOptionsRect.width;
		// The button row gets whatever screen width is left after a scaled 6.25 units and the two
		// square buttons.
		absoluteRect.width = Screen.width - MyGUI.GetAbsoluteSize(6.25f, Screen.width) - absBackRect.width - absOptionsRect.width;

		MyGUI.ResizeFont();
	}

	public static int GetColsCount(int buttonCount)
	{
		// Finds the smallest cols with cols * cols >= buttonCount: 4 gives 2 and 5 gives 3, but 0
		// gives 0, so callers must not divide by the result for an empty list.
		int cols = 0;
		while (cols * cols < buttonCount) cols++;
		return cols;
	}

	public static Rect GetArmorButtonRect()
	{
		// Recomputes the layout first so the result is current even before Start has run, which
		// also rescales the font. The row is split into buttonEn.Length equal slots and the first
		// slot is returned; GetSpacedButtonRect returns the second.
		OnScreenResized();
		float w = absoluteRect.width / buttonEn.Length;
		return new Rect(absoluteRect.x, absoluteRect.y, w, absoluteRect.height);
	}

	public static Rect GetSpacedButtonRect()
	{
		OnScreenResized();
		float w = absoluteRect.width / buttonEn.Length;
		return new Rect(absoluteRect.x + w, absoluteRect.y, w, absoluteRect.height);
	}
}
