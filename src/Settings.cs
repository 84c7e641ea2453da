using System;
using UnityEngine;

public static class Settings
{
	/// <summary>
	/// Starts with an empty delegate so ApplyChanges can invoke it with no subscribers and without
	/// a null check.
	/// </summary>
	public static event Action OnChange = delegate()
	{
	};

	public static void ApplyChanges()
	{
		Settings.OnChange();
	}

	public static void Load()
	{
		// -2 and -1 mirror Unity's SleepTimeout.SystemSetting and NeverSleep values that
		// neverSleep writes to the screen.
		Settings.sleepTimeout = (PlayerPrefs.HasKey("sleepTimeout") ? PlayerPrefs.GetInt("sleepTimeout") : -2);
		Screen.sleepTimeout = Settings.sleepTimeout;
		Settings.language = (LANGUAGE)(PlayerPrefs.HasKey("language") ? PlayerPrefs.GetInt("language") : ((int)Settings.defaultLanguage));
		Settings.hueRange.min = (PlayerPrefs.HasKey("hueRange.min") ? PlayerPrefs.GetFloat("hueRange.min") : Settings.defaultHueRange.min);
		Settings.hueRange.max = (PlayerPrefs.HasKey("hueRange.max") ? PlayerPrefs.GetFloat("hueRange.max") : Settings.defaultHueRange.max);
		// The flag is reset before each colour read because it reports whether that one key was
		// found.
		bool flag = false;
		Color32 color = ExtPlayerPrefs.GetColor32("armorScreenColor", ref flag);
		Settings.armorScreenColor = (flag ? new ArmorScreenColor(color) : Settings.defaultArmorScreenColor);
		flag = false;
		Settings.trackColor = ExtPlayerPrefs.GetColor32("trackColor", ref flag);
		if (!flag)
		{
			Settings.trackColor = Settings.defaultTrackColor;
		}
		flag = false;
		Settings.infoTextColor = ExtPlayerPrefs.GetColor("infoTextColor", ref flag);
		if (!flag)
		{
			Settings.infoTextColor = Settings.defaultInfoTextColor;
		}
		// Assigned through the properties, so a stored value outside their allowed set or range is
		// clamped or dropped on load.
		Settings.angle = (PlayerPrefs.HasKey("angle") ? PlayerPrefs.GetFloat("angle") : 90f);
		Settings.holderSize = (PlayerPrefs.HasKey("holderSize") ? PlayerPrefs.GetFloat("holderSize") : 0.5f);
		Settings.crosshairSize = (PlayerPrefs.HasKey("crosshairSize") ? PlayerPrefs.GetInt("crosshairSize") : 32);
		Settings.crosshairPos = (CROSSHAIR_POS)(PlayerPrefs.HasKey("crosshairPos") ? PlayerPrefs.GetInt("crosshairPos") : 0);
		// Both axes load from one key, and Save writes only the X value, so distinct X and Y
		// speeds do not survive a restart.
		Settings.rotSpeedX = (Settings.rotSpeedY = (PlayerPrefs.HasKey("rotSpeed") ? PlayerPrefs.GetFloat("rotSpeed") : 50f));
		Settings.zoomSpeed = (PlayerPrefs.HasKey("zoomSpeed") ? PlayerPrefs.GetFloat("zoomSpeed") : 1f);
		Settings.shellType = (PlayerPrefs.HasKey("shellType") ? PlayerPrefs.GetString("shellType") : Settings.defaultShellType);
		Settings.caliber = (PlayerPrefs.HasKey("caliber") ? PlayerPrefs.GetFloat("caliber") : 122f);
		Settings.penetration = (PlayerPrefs.HasKey("penetration") ? PlayerPrefs.GetFloat("penetration") : 225f);
	}

	public static void Save()
	{
		PlayerPrefs.SetInt("sleepTimeout", Settings.sleepTimeout);
		PlayerPrefs.SetInt("language", (int)Settings.language);
		PlayerPrefs.SetFloat("hueRange.min", Settings.hueRange.min);
		PlayerPrefs.SetFloat("hueRange.max", Settings.hueRange.max);
		ExtPlayerPrefs.SetColor32("armorScreenColor", Settings.armorScreenColor.ToColor32());
		ExtPlayerPrefs.SetColor32("trackColor", Settings.trackColor);
		ExtPlayerPrefs.SetColor("infoTextColor", Settings.infoTextColor);
		PlayerPrefs.SetFloat("angle", Settings.angle);
		PlayerPrefs.SetFloat("holderSize", Settings.holderSize);
		PlayerPrefs.SetInt("crosshairSize", Settings.crosshairSize);
		PlayerPrefs.SetInt("crosshairPos", (int)Settings.crosshairPos);
		PlayerPrefs.SetFloat("rotSpeed", Settings.rotSpeedX);
		PlayerPrefs.SetFloat("zoomSpeed", Settings.zoomSpeed);
		PlayerPrefs.SetString("shellType", Settings.shellType);
		PlayerPrefs.SetFloat("caliber", Settings.caliber);
		PlayerPrefs.SetFloat("penetration", Settings.penetration);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True until Save has run once, since language is written on every save.
	/// </summary>
	public static bool launchIsFirst
	{
		get
		{
			return !PlayerPrefs.HasKey("language");
		}
	}

	public static float angle
	{
		get
		{
			return Settings.angle_;
		}
		set
		{
			// Only 0 or 90 are accepted; any other value leaves the angle unchanged without an
			// error.
			if (value == 90f || value == 0f)
			{
				Settings.angle_ = value;
			}
		}
	}

	public static bool neverSleep
	{
		get
		{
			return Settings.sleepTimeout == -1;
		}
		set
		{
			Settings.sleepTimeout = (value ? -1 : -2);
			Screen.sleepTimeout = Settings.sleepTimeout;
		}
	}

	public static float holderSize
	{
		get
		{
			return Settings.holderSize_;
		}
		set
		{
			Settings.holderSize_ = Mathf.Clamp(value, 0.25f, 1f);
		}
	}

	public static int crosshairSize
	{
		get
		{
			return Settings.crosshairSize_;
		}
		set
		{
			// Clamped then rounded down to a multiple of 4: 37 becomes 36, 70 becomes 64.
			value = Mathf.Clamp(value, 16, 64);
			value -= value % 4;
			Settings.crosshairSize_ = value;
		}
	}

	public static void SetDPIBasedCrosshairSize()
	{
		// A reported dpi of 0 means unknown; 120 dpi gives size 60, and any dpi above 128 clamps
		// to 64.
		float num = (Screen.dpi == 0f) ? 120f : Screen.dpi;
		float num2 = num / 2f;
		Settings.crosshairSize = Mathf.FloorToInt(num2);
	}

	public static float rotSpeedX
	{
		get
		{
			return Settings.rotSpeedX_;
		}
		set
		{
			Settings.rotSpeedX_ = Mathf.Clamp(value, 0f, 300f);
		}
	}

	public static float rotSpeedY
	{
		get
		{
			return Settings.rotSpeedY_;
		}
		set
		{
			Settings.rotSpeedY_ = Mathf.Clamp(value, 0f, 300f);
		}
	}

	public static float zoomSpeed
	{
		get
		{
			return Settings.zoomSpeed_;
		}
		set
		{
			Settings.zoomSpeed_ = Mathf.Clamp(value, 0f, 6f);
		}
	}

	/// <summary>
	/// Field order matters: these static initializers run top to bottom, so each default must
	/// precede the field copying it.
	/// </summary>
	public static readonly LANGUAGE defaultLanguage = LANGUAGE.RU;

	public static LANGUAGE language = Settings.defaultLanguage;

	public static readonly HueRange defaultHueRange = new HueRange(0f, 0.33f);

	public static HueRange hueRange = Settings.defaultHueRange;

	public static readonly ArmorScreenColor defaultArmorScreenColor = new ArmorScreenColor(new Color32(0, 127, byte.MaxValue, byte.MaxValue));

	public static ArmorScreenColor armorScreenColor = Settings.defaultArmorScreenColor;

	public static readonly Color32 defaultTrackColor = new Color32(127, 0, byte.MaxValue, byte.MaxValue);

	public static Color32 trackColor = Settings.defaultTrackColor;

	public static readonly Color defaultInfoTextColor = Color.white;

	public static Color infoTextColor = Settings.defaultInfoTextColor;

	public static readonly string defaultShellType = "AP";

	public static string shellType = Settings.defaultShellType;

	public const float defaultCaliber = 122f;

	public static float caliber = 122f;

	public const float defaultPenetration = 225f;

	public static float penetration = 225f;

	public const float minCaliber = 12f;

	public const float maxCaliber = 234f;

	public const float minPenetration = 13f;

	public const float maxPenetration = 525f;

	private static float angle_ = 90f;

	private static int sleepTimeout = -2;

	public const float defaultDPI = 120f;

	public const float defaultHolderSize = 0.5f;

	public const float minHolderSize = 0.25f;

	public const float maxHolderSize = 1f;

	private static float holderSize_ = 0.5f;

	public const int defaultCrosshairSize = 32;

	public const int minCrosshairSize = 16;

	public const int maxCrosshairSize = 64;

	public const int crosshairSizeStep = 4;

	private static int crosshairSize_ = 32;

	public const CROSSHAIR_POS defaultCrosshairPos = CROSSHAIR_POS.LEFT;

	public static CROSSHAIR_POS crosshairPos = CROSSHAIR_POS.LEFT;

	public const float minRotSpeed = 0f;

	public const float maxRotSpeed = 300f;

	public const float defaultRotSpeed = 50f;

	private static float rotSpeedX_ = 50f;

	private static float rotSpeedY_ = 50f;

	public const float minZoomSpeed = 0f;

	public const float maxZoomSpeed = 6f;

	public const float defaultZoomSpeed = 1f;

	private static float zoomSpeed_ = 1f;
}
