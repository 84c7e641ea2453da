using UnityEngine;

/// <summary>
/// Colours in PlayerPrefs: a Color32 as one int (r, g, b, a from the high byte down), a Color as
/// four floats under key.r, key.g, key.b and key.a. found is set only when the key is there.
/// </summary>
public static class ExtPlayerPrefs
{
    public static Color32 GetColor32(string key, ref bool found)
    {
        if (!PlayerPrefs.HasKey(key))
            return new Color32();

        int value = PlayerPrefs.GetInt(key);
        found = true;

        return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
    }

    public static void SetColor32(string key, Color32 color)
    {
        PlayerPrefs.SetInt(key, (color.r << 24) | (color.g << 16) | (color.b << 8) | color.a);
    }

    public static Color GetColor(string key, ref bool found)
    {
        if (!PlayerPrefs.HasKey(key + ".r") || !PlayerPrefs.HasKey(key + ".g") ||
            !PlayerPrefs.HasKey(key + ".b") || !PlayerPrefs.HasKey(key + ".a"))
            return new Color();

        found = true;

        return new Color(PlayerPrefs.GetFloat(key + ".r"), PlayerPrefs.GetFloat(key + ".g"),
            PlayerPrefs.GetFloat(key + ".b"), PlayerPrefs.GetFloat(key + ".a"));
    }

    public static void SetColor(string key, Color color)
    {
        PlayerPrefs.SetFloat(key + ".r", color.r);
        PlayerPrefs.SetFloat(key + ".g", color.g);
        PlayerPrefs.SetFloat(key + ".b", color.b);
        PlayerPrefs.SetFloat(key + ".a", color.a);
    }
}
