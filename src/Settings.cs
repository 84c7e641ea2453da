/*
 * Holds user preferences in a static class that other code reads directly. Load fills each value
 * from PlayerPrefs and falls back to the defaults below for missing keys; Save writes them back
 * and flushes. Most values go through property setters that clamp or reject out-of-range input.
 * Listeners see changes only when ApplyChanges raises OnChange, which Observer subscribes to so it
 * can re-read sizes and speeds. The sleep timeout is the exception: it is pushed to Screen as soon
 * as it is loaded or set.
 */
using System;
using UnityEngine;

public static class Settings
{
	/// <summary>
	/// Starts with an empty handler, so ApplyChanges can invoke it with no subscribers.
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
		// A stored sleep timeout takes effect on the screen right away during Load.
		Settings.sleepTimeout = (PlayerPrefs.HasKey("sleepTimeout") ? PlayerPrefs.GetInt("sleepTimeout") : SleepTimeout.SystemSetting);
		Screen.sleepTimeout = Settings.sleepTimeout;
		Settings.language = (LANGUAGE)(PlayerPrefs.HasKey("language") ? PlayerPrefs.GetInt("language") : ((int)Settings.defaultLanguage));
		Settings.hueRange.min = (PlayerPrefs.HasKey("hueRange.min") ? PlayerPrefs.GetFloat("hueRange.min") : Settings.defaultHueRange.min);
		Settings.hueRange.max = (PlayerPrefs.HasKey("hueRange.max") ? PlayerPrefs.GetFloat("hueRange.max") : Settings.defaultHueRange.max);
		bool found = false;
		// found is cleared before each color read so that it reflects only that key.
		Color32 color = ExtPlayerPrefs.GetColor32("armorScreenColor", ref found);
		Settings.armorScreenColor = (found ? new ArmorScreenColor(color) : Settings.defaultArmorScreenColor);
		found = false;
		Settings.trackColor = ExtPlayerPrefs.GetColor32("trackColor", ref found);
		if (!found)
		{
			Settings.trackColor = Settings.defaultTrackColor;
		}
		found = false;
		Settings.infoTextColor = ExtPlayerPrefs.GetColor("infoTextColor", ref found);
		if (!found)
		{
			Settings.infoTextColor = Settings.defaultInfoTextColor;
		}
		// From here on, assignments go through the property setters, so stored values are clamped,
		// and a stored angle other than 0 or 90 leaves the current angle.
		Settings.angle = (PlayerPrefs.HasKey("angle") ? PlayerPrefs.GetFloat("angle") : 90f);
		Settings.holderSize = (PlayerPrefs.HasKey("holderSize") ? PlayerPrefs.GetFloat("holderSize") : Settings.defaultHolderSize);
		Settings.crosshairSize = (PlayerPrefs.HasKey("crosshairSize") ? PlayerPrefs.GetInt("crosshairSize") : Settings.defaultCrosshairSize);
		Settings.crosshairPos = (CROSSHAIR_POS)(PlayerPrefs.HasKey("crosshairPos") ? PlayerPrefs.GetInt("crosshairPos") : ((int)Settings.defaultCrosshairPos));
		// Both rotation axes load from the single "rotSpeed" key, and Save writes only rotSpeedX,
		// so after Load the two speeds are equal.
		Settings.rotSpeedX = (Settings.rotSpeedY = (PlayerPrefs.HasKey("rotSpeed") ? PlayerPrefs.GetFloat("rotSpeed") : Settings.defaultRotSpeed));
		Settings.zoomSpeed = (PlayerPrefs.HasKey("zoomSpeed") ? PlayerPrefs.GetFloat("zoomSpeed") : Settings.defaultZoomSpeed);
		Settings.shellType = (PlayerPrefs.HasKey("shellType") ? PlayerPrefs.GetString("shellType") : Settings.defaultShellType);
		Settings.caliber = (PlayerPrefs.HasKey("caliber") ? PlayerPrefs.GetFloat("caliber") : Settings.defaultCaliber);
		Settings.penetration = (PlayerPrefs.HasKey("penetration") ? PlayerPrefs.GetFloat("penetration") : Settings.defaultPenetration);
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
		// Flushes to disk; the Set calls above alone only update PlayerPrefs in memory.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True until some Save has stored the language key; this key is the only one checked.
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
			// Only 90 and 0 are accepted; any other value is ignored and the previous angle is
			// kept.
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
			return Settings.sleepTimeout == SleepTimeout.NeverSleep;
		}
		set
		{
			// Applied to Screen immediately, unlike the other settings, which wait for
			// ApplyChanges or for code that reads them.
			Settings.sleepTimeout = (value ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting);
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
			// Kept within 0.25..1.
			Settings.holderSize_ = Mathf.Clamp(value, Settings.minHolderSize, Settings.maxHolderSize);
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
			// Clamped to 16..64 and then rounded down to a multiple of 4, e.g. 50 becomes 48 and
			// 70 becomes 64.
			value = Mathf.Clamp(value, Settings.minCrosshairSize, Settings.maxCrosshairSize);
			value -= value % Settings.crosshairSizeStep;
			Settings.crosshairSize_ = value;
		}
	}

	public static void SetDPIBasedCrosshairSize()
	{
		// Screen.dpi is 0 when the platform cannot report it, so 120 is used instead and gives 60.
		// A 326 dpi screen gives 163, which is clamped to 64.
		float dpi = (Screen.dpi == 0f) ? Settings.defaultDPI : Screen.dpi;
		Settings.crosshairSize = Mathf.FloorToInt(dpi / 2f);
	}

	public static float rotSpeedX
	{
		get
		{
			return Settings.rotSpeedX_;
		}
		set
		{
			// Range 0..300; Observer scales the value again by 0.5.
			Settings.rotSpeedX_ = Mathf.Clamp(value, Settings.minRotSpeed, Settings.maxRotSpeed);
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
			Settings.rotSpeedY_ = Mathf.Clamp(value, Settings.minRotSpeed, Settings.maxRotSpeed);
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
			// Range 0..6; Observer scales the value by 0.6.
			Settings.zoomSpeed_ = Mathf.Clamp(value, Settings.minZoomSpeed, Settings.maxZoomSpeed);
		}
	}

	public static readonly LANGUAGE defaultLanguage = LANGUAGE.RU;

	public static LANGUAGE language = Settings.defaultLanguage;

	public static readonly HueRange defaultHueRange = new HueRange(0f, 0.33f);

	public static HueRange hueRange = Settings.defaultHueRange;

	public static readonly ArmorScreenColor defaultArmorScreenColor = new ArmorScreenColor(new Color32(0, 127, 255, 255));

	public static ArmorScreenColor armorScreenColor = Settings.defaultArmorScreenColor;

	public static readonly Color32 defaultTrackColor = new Color32(127, 0, 255, 255);

	public static Color32 trackColor = Settings.defaultTrackColor;

	public static readonly Color defaultInfoTextColor = Color.white;

	public static Color infoTextColor = Settings.defaultInfoTextColor;

	public static readonly string defaultShellType = "AP";

	public static string shellType = Settings.defaultShellType;

	public const float defaultCaliber = 122f;

	public static float caliber = Settings.defaultCaliber;

	public const float defaultPenetration = 225f;

	public static float penetration = Settings.defaultPenetration;

	public const float minCaliber = 12f;

	public const float maxCaliber = 234f;

	public const float minPenetration = 13f;

	public const float maxPenetration = 525f;

	/// <summary>
	/// Backing value for angle; it starts at 90, the same value Load falls back to.
	/// </summary>
	private static float angle_ = 90f;

	/// <summary>
	/// Holds the raw Screen.sleepTimeout value so that Save can persist it and neverSleep can
	/// compare it with NeverSleep.
	/// </summary>
	private static int sleepTimeout = SleepTimeout.SystemSetting;

	public const float defaultDPI = 120f;

	public const float defaultHolderSize = 0.5f;

	public const float minHolderSize = 0.25f;

	public const float maxHolderSize = 1f;

	private static float holderSize_ = Settings.defaultHolderSize;

	public const int defaultCrosshairSize = 32;

	public const int minCrosshairSize = 16;

	public const int maxCrosshairSize = 64;

	/// <summary>
	/// crosshairSize is always kept at a multiple of this step.
	/// </summary>
	public const int crosshairSizeStep = 4;

	private static int crosshairSize_ = Settings.defaultCrosshairSize;

	public const CROSSHAIR_POS defaultCrosshairPos = CROSSHAIR_POS.LEFT;

	public static CROSSHAIR_POS crosshairPos = Settings.defaultCrosshairPos;

	public const float minRotSpeed = 0f;

	public const float maxRotSpeed = 300f;

	public const float defaultRotSpeed = 50f;

	private static float rotSpeedX_ = Settings.defaultRotSpeed;

	private static float rotSpeedY_ = Settings.defaultRotSpeed;

	public const float minZoomSpeed = 0f;

	public const float maxZoomSpeed = 6f;

	public const float defaultZoomSpeed = 1f;

	private static float zoomSpeed_ = Settings.defaultZoomSpeed;
}
