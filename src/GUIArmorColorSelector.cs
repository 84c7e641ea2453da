/*
 * Shows one checkbox for inverting the armor color scheme and applies it through a three-button
 * dialog. Each time the screen is enabled, the checkbox is derived from whether Settings.hueRange
 * differs from its default. Only the confirm button writes the choice back, saves it and returns
 * to the previous screen.
 */
using UnityEngine;

[RequireComponent(typeof(GUIController))]
public class GUIArmorColorSelector : GUIShield
{
	private const string inversionEn = "Invert armor color scheme: green - thin, red - thick";
	private const string inversionRu = "Инвертировать цветовую схему брони: зелёная - тонкая, красная - толстая";
	private static string inversion = null;

	private const float invWidth = 75.0f;
	private static readonly Rect relInversionRect = new Rect(12.5f, 40.625f, invWidth, 12.5f);
	private static Rect absInversionRect;

	private static bool invertColor;

	void Awake()
	{
		useGUILayout = false;
	}

	void Start()
	{
		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	void OnDestroy()
	{
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
		Settings.OnChange -= OnSettingsChanged;
	}

	void OnEnable()
	{
		Main.ShowAds();

		// Any hue range other than the default counts as inverted, so reopening the screen shows
		// the saved choice.
		invertColor = Settings.hueRange != Settings.defaultHueRange;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			GUIController.GoBack();
	}

	void OnGUI()
	{
		invertColor = MyGUI.RadioButtonRight(absInversionRect, inversion, invertColor);

		int id = MyGUI.ConfirmDialog();

		if (id == 0)
		{
			invertColor = false;
		}
		else if (id == 1)
		{
			// The range is inverted only when the wanted state and the current state differ, so
			// confirming twice does not flip the scheme back.
			if (invertColor)
			{
				if (Settings.hueRange == Settings.defaultHueRange)
				{
					Settings.hueRange.Invert();
				}
			}
			else
			{
				if (Settings.hueRange != Settings.defaultHueRange)
				{
					Settings.hueRange.Invert();
				}
			}

			Settings.ApplyChanges();
			Settings.Save();

			GUIController.GoBack();
		}
		else if (id == 2)
		{
			GUIController.GoBack();
		}
	}

	private void OnSettingsChanged()
	{
		inversion = Settings.language == LANGUAGE.RU ? inversionRu : inversionEn;
	}

	private void OnScreenResized()
	{
		absInversionRect = MyGUI.GetAbsoluteRect(relInversionRect);
	}
}
