/*
 * Wraps an HSB color whose hue marks a screen color and whose saturation is driven by thickness.
 * ThicknessToColor and ThicknessToColor32 keep the stored hue but replace the saturation with a
 * value from 0.5 to 1, according to where a thickness falls within a range.
 */
using UnityEngine;


public struct ArmorScreenColor
{
    private HSBColor hsbColor;

    /// <summary>
    /// Clamps the hue into 0 to 1 and sets the other three components to 1.
    /// </summary>
    public ArmorScreenColor(float hue)
    {
        hue = Mathf.Clamp01(hue);
        hsbColor = new HSBColor(hue, 1f, 1f, 1f);
    }

    public ArmorScreenColor(Color32 color32)
    {
        this.hsbColor = HSBColor.FromColor(color32);
    }

    public float hue { get { return hsbColor.h; } }

    public float saturation
    {
        get { return hsbColor.s; }
        set { hsbColor.s = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Saturation 0.75, the middle of the 0.5 to 1 span.
    /// </summary>
    public Color midColor { get { return ThicknessToColor32(0f, 1f, 0.5f); } }

    public Color32 ToColor32()
    {
        return hsbColor.ToColor();
    }

    public Color ToColor()
    {
        return hsbColor.ToColor();
    }

    /// <summary>
    /// t is where thickness sits in the range, and Mathf.Lerp clamps it. With a range of 10 to 30,
    /// thicknesses 10, 20 and 30 give saturation 0.5, 0.75 and 1, and values outside the range stay
    /// at the ends.
    /// </summary>
    public Color ThicknessToColor(float minThickness, float maxThickness, float thickness)
    {
        float t = (thickness - minThickness) / (maxThickness - minThickness);

        HSBColor result = hsbColor;
        result.s = Mathf.Lerp(0.50f, 1.00f, t);
        
        return result.ToColor();
    }

    public Color32 ThicknessToColor32(float minThickness, float maxThickness, float thickness)
    {
        float t = (thickness - minThickness) / (maxThickness - minThickness);

        HSBColor hsbResult = hsbColor;
        hsbResult.s = Mathf.Lerp(0.50f, 1.00f, t);

        return hsbResult.ToColor();
    }

    public override bool Equals(object obj)
    {
        if (obj == null || obj.GetType() != typeof(ArmorScreenColor))
        {
            return false;
        }

        ArmorScreenColor other = (ArmorScreenColor)obj;

        return hsbColor == other.hsbColor;
    }

    /// <summary>
    /// Hashes the 8-bit RGBA form.
    /// </summary>
    public override int GetHashCode()
    {
        return ToColor32().GetHashCode();
    }

    public static bool operator==(ArmorScreenColor left, ArmorScreenColor right)
    {
        return left.hsbColor == right.hsbColor;
    }

    public static bool operator!=(ArmorScreenColor left, ArmorScreenColor right)
    {
        return left.hsbColor != right.hsbColor;
    }
}
