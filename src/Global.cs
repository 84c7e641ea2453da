using UnityEngine;

/// <summary>
/// Folder names of the armor model tree and the colour palettes of plates and buttons.
/// </summary>
public static class Global
{
    /// <summary>
    /// Model file names in KIND order.
    /// </summary>
    public static readonly string[] kind = { "premium", "stock", "top" };

    private static readonly string[] romanLevel = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

    /// <summary>
    /// The NATION member name, e.g. 0 gives "USSR"; null outside the list.
    /// </summary>
    public static string GetNation(int index)
    {
        if (index < 0 || index >= (int)NATION.UNKNOWN)
            return null;

        return ((NATION)index).ToString();
    }

    public static string GetType(int index)
    {
        if (index < 0 || index >= (int)TYPE.UNKNOWN)
            return null;

        return ((TYPE)index).ToString();
    }

    public static string GetRomanLevel(int index)
    {
        if (index < 0 || index >= romanLevel.Length)
            return null;

        return romanLevel[index];
    }

    /// <summary>
    /// One colour per thickness of an ascending array, hues spread evenly from min to max; a single
    /// thickness takes the mid hue.
    /// </summary>
    public static Color[] GenArmorPalette(float[] thickness, HueRange hueRange)
    {
        if (thickness == null)
            return null;

        Color[] result = new Color[thickness.Length];
        GenArmorPalette(hueRange, ref result);

        return result;
    }

    public static void GenArmorPalette(HueRange hueRange, ref Color[] color)
    {
        if (color == null)
            return;

        if (color.Length == 1)
        {
            color[0] = HueRange.ToColor(hueRange.mid);
            return;
        }

        for (int i = 0; i < color.Length; i++)
            color[i] = HueRange.ToColor(hueRange.min + (hueRange.max - hueRange.min) * i / (color.Length - 1));
    }

    public static Color[] GenScreenPalette(float[] thickness, ArmorScreenColor screenColor)
    {
        if (thickness == null)
            return null;

        Color[] result = new Color[thickness.Length];
        GenScreenPalette(thickness, screenColor, ref result);

        return result;
    }

    /// <summary>
    /// Saturation follows the thickness between the least and the greatest in the array; equal
    /// ones take midColor.
    /// </summary>
    public static void GenScreenPalette(float[] thickness, ArmorScreenColor screenColor, ref Color[] color)
    {
        if (thickness == null || color == null || thickness.Length == 0)
            return;

        float min = Mathf.Min(thickness);
        float max = Mathf.Max(thickness);

        for (int i = 0; i < color.Length && i < thickness.Length; i++)
            color[i] = (min == max) ? screenColor.midColor : screenColor.ThicknessToColor(min, max, thickness[i]);
    }

    /// <summary>
    /// Turns each colour to the new hue, keeping its saturation and brightness.
    /// </summary>
    public static void GenSpacedPalette(ArmorScreenColor screenColor, ref Color[] color)
    {
        if (color == null)
            return;

        for (int i = 0; i < color.Length; i++)
        {
            HSBColor hsb = HSBColor.FromColor(color[i]);
            hsb.h = screenColor.hue;
            color[i] = hsb.ToColor();
        }
    }
}
