/*
 * Lets the player pick a shell type, caliber and penetration while the model view is frozen.
 * Values are edited in static working copies that are loaded from Settings on each enable. Only
 * the confirm button writes them back, saves, closes the screen and unfreezes Main; cancel and
 * Escape close without writing. Settings stores the shell type by its English name, which is
 * mapped to and from an index shared by both language lists.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIShellSelector : GUIShield
{
	private static readonly string[] shellTypeTextEn = { "AP", "APCR", "HEAT" };
	private static readonly string[] shellTypeTextRu = { "Бронебойный", "Подкалиберный", "Кумулятивный" };
	private static string[] shellTypeText;
	private static readonly Rect relShellTypeRect = new Rect(3.125f, 15.625f, 68.75f, 12.5f);
	private static Rect absShellTypeRect;

	private const float relBtnWidth = 25.0f;

	private const string caliberTextEn = "Caliber:";
	private const string caliberTextRu = "Калибр:";
	private static string caliberText;
	private static readonly Rect relCaliberRect = new Rect(3.125f, 40.625f, 93.75f, 12.5f);
	private static Rect absCaliberRect;
	private static float caliber;

	private const string penetrationTextEn = "Penetration:";
	private const string penetrationTextRu = "Пробитие:";
	private static string penetrationText;
	private static readonly Rect relPenetrationRect = new Rect(3.125f, 53.125f, 93.75f, 12.5f);
	private static Rect absPenetrationRect;
	private static float penetration;

	private const string mmPostfixEn = " mm";
	private const string mmPostfixRu = " мм";
	private static string mmPostfix;

	/// <summary>
	/// Unlike the other fields these are instance fields, filled once in Awake from the Settings
	/// limits.
	/// </summary>
	private string caliberTextPlaceholderRu;
	private string caliberTextPlaceholderEn;
	private string caliberTextPlaceholder;
	private string penetrationTextPlaceholderRu;
	private string penetrationTextPlaceholderEn;
	private string penetrationTextPlaceholder;

	/// <summary>
	/// An unknown or missing name falls back to index 0, the first shell type.
	/// </summary>
	private static int shellTypeId = GetShellIdByName(Settings.shellType);

	private static int GetShellIdByName(string shellTypeName)
	{
		int id = System.Array.IndexOf(shellTypeTextEn, shellTypeName);
		return id == -1 ? 0 : id;
	}

	/// <summary>
	/// An out-of-range id maps to the first English name, so Settings only ever receives one of the
	/// English names.
	/// </summary>
	private static string GetShellNameById(int id)
	{
		if (id < 0 || id >= shellTypeTextEn.Length)
			return shellTypeTextEn[0];

		return shellTypeTextEn[id];
	}

	void Awake()
	{
		useGUILayout = false;

		// Built in Awake because OnSettingsChanged, which Start calls, picks from these strings;
		// with a minimum of 20 and a maximum of 100 the English text reads "Caliber: 20 - 100".
		caliberTextPlaceholderRu = caliberTextRu + " " + Settings.minCaliber + " - " + Settings.maxCaliber;
		caliberTextPlaceholderEn = caliberTextEn + " " + Settings.minCaliber + " - " + Settings.maxCaliber;

		penetrationTextPlaceholderRu = penetrationTextRu + " " + Settings.minPenetration + " - " + Settings.maxPenetration;
		penetrationTextPlaceholderEn = penetrationTextEn + " " + Settings.minPenetration + " - " + Settings.maxPenetration;
	}

	void Start()
	{
		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	void OnEnable()
	{
		Main.HideAds();

		// Reloading here discards edits left over from a cancelled visit.
		caliber = Settings.caliber;
		penetration = Settings.penetration;
		shellTypeId = GetShellIdByName(Settings.shellType);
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
			GUIController.GoBack();
			// The observer froze the model before opening this screen.
			Main.Unfreeze();
		}
	}

	private void OnCaliberInput(string text)
	{
		float tmp;
		// Unparsable text leaves the value unchanged, and parsed values are clamped, so with a
		// maximum of 100 an entry of 250 becomes 100.
		if (!float.TryParse(text, out tmp))
			return;

		caliber = Mathf.Clamp(tmp, Settings.minCaliber, Settings.maxCaliber);
	}

	private void OnPenetrationInput(string text)
	{
		float tmp;
		if (!float.TryParse(text, out tmp))
			return;

		penetration = Mathf.Clamp(tmp, Settings.minPenetration, Settings.maxPenetration);
	}

	private void OnGUI()
	{
		// The returned index works for shellTypeText in either language, since both lists share
		// one order.
		shellTypeId = MyGUI.SelectOne(absShellTypeRect, shellTypeId, shellTypeText, shellTypeText.Length);
		caliber = MyGUI.HorizontalSlider2(absCaliberRect, caliberText, 15.0f, 70.0f, caliber, Settings.minCaliber, Settings.maxCaliber, 0,
				mmPostfix, OnCaliberInput, caliberTextPlaceholder, 1.0f, true);
		penetration = MyGUI.HorizontalSlider2(absPenetrationRect, penetrationText, 15.0f, 70.0f, penetration,
				Settings.minPenetration, Settings.maxPenetration, 0, mmPostfix, OnPenetrationInput, penetrationTextPlaceholder, 1.0f, true);

		int id = MyGUI.ConfirmDialog();

		if (id == 0)
		{
			// Puts the on-screen values back to the defaults, and the screen stays open.
			shellTypeId = GetShellIdByName(Settings.defaultShellType);
			caliber = Settings.defaultCaliber;
			penetration = Settings.defaultPenetration;

			shellTypeId = 0;

			Settings.ApplyChanges();
			Settings.Save();
		}
		else if (id == 1)
		{
			Settings.shellType = GetShellNameById(shellTypeId);
			Settings.caliber = caliber;
			Settings.penetration = penetration;
			Settings.ApplyChanges();
			Settings.Save();

			GUIController.GoBack();
			Main.Unfreeze();
		}
		else if (id == 2)
		{
			GUIController.GoBack();
			Main.Unfreeze();
		}
	}

	private void OnSettingsChanged()
	{
		// Only the references switch; the placeholder strings were already built in Awake.
		if (Settings.language == LANGUAGE.RU)
		{
			caliberText = caliberTextRu;
			penetrationText = penetrationTextRu;
			shellTypeText = shellTypeTextRu;
			mmPostfix = mmPostfixRu;
			caliberTextPlaceholder = caliberTextPlaceholderRu;
			penetrationTextPlaceholder = penetrationTextPlaceholderRu;
		}
		else
		{
			caliberText = caliberTextEn;
			penetrationText = penetrationTextEn;
			shellTypeText = shellTypeTextEn;
			mmPostfix = mmPostfixEn;
			caliberTextPlaceholder = caliberTextPlaceholderEn;
			penetrationTextPlaceholder = penetrationTextPlaceholderEn;
		}
	}

	private void OnScreenResized()
	{
		absShellTypeRect = MyGUI.GetAbsoluteRect(relShellTypeRect);
		absCaliberRect = MyGUI.GetAbsoluteRect(relCaliberRect);
		absPenetrationRect = MyGUI.GetAbsoluteRect(relPenetrationRect);
		MyGUI.ResizeSlider();
		MyGUI.ResizeFont();
	}
}
