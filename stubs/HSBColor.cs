// Stand-in for the HSBColor script the app ships with: a colour as hue, saturation,
// brightness and alpha, all 0..1, converted to and from Unity's RGB Color by the standard
// HSV formulas.
using System;
using UnityEngine;

public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public HSBColor(float h, float s, float b) : this(h, s, b, 1f)
    {
    }

    // Greys (no spread between channels) get hue 0; black also gets saturation 0.
    public static HSBColor FromColor(Color color)
    {
        float max = Math.Max(color.r, Math.Max(color.g, color.b));
        float min = Math.Min(color.r, Math.Min(color.g, color.b));
        float delta = max - min;
        float hue = 0f;
        if (delta > 0f)
        {
            if (max == color.r)
            {
                hue = (color.g - color.b) / delta;
            }
            else if (max == color.g)
            {
                hue = (color.b - color.r) / delta + 2f;
            }
            else
            {
                hue = (color.r - color.g) / delta + 4f;
            }
            hue /= 6f;
            if (hue < 0f)
            {
                hue += 1f;
            }
        }
        return new HSBColor(hue, max > 0f ? delta / max : 0f, max, color.a);
    }

    // Hue wraps around, so 1 is red like 0.
    public Color ToColor()
    {
        if (s <= 0f)
        {
            return new Color(b, b, b, a);
        }
        float sector = (h - (float)Math.Floor(h)) * 6f;
        if (sector >= 6f)
        {
            sector = 0f;
        }
        int i = (int)sector;
        float f = sector - i;
        float p = b * (1f - s);
        float q = b * (1f - s * f);
        float t = b * (1f - s * (1f - f));
        switch (i)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }

    public static bool operator ==(HSBColor left, HSBColor right)
    {
        return left.h == right.h && left.s == right.s && left.b == right.b && left.a == right.a;
    }

    public static bool operator !=(HSBColor left, HSBColor right)
    {
        return !(left == right);
    }

    public override bool Equals(object obj)
    {
        return obj is HSBColor && this == (HSBColor)obj;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(h, s, b, a);
    }
}
