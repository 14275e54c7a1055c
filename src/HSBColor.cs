/*
 * Converts between RGB colours and hue, saturation and brightness, passing alpha through
 * unchanged; a colour within 0..1 converted and back comes out the same, up to float rounding.
 */
using UnityEngine;

// A colour as hue, saturation and brightness, each 0..1, with alpha.
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public static HSBColor FromColor(Color color)
    {
        HSBColor ret = new HSBColor();
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float delta = max - Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        ret.a = color.a;
        ret.b = max;
        if (max > 0f)
        {
            ret.s = delta / max;
        }
        // Greys have delta 0, so hue stays 0; black also keeps saturation 0, which avoids a
        // division by zero.
        if (delta > 0f)
        {
            if (max == color.r)
            {
                ret.h = (color.g - color.b) / delta;
            }
            else if (max == color.g)
            {
                ret.h = 2f + (color.b - color.r) / delta;
            }
            else
            {
                ret.h = 4f + (color.r - color.g) / delta;
            }
            ret.h /= 6f;
            // The red branch goes negative for hues below red: (1, 0, 0.5) gives -0.5, then /6
            // gives about -0.083, and +1 gives about 0.917.
            if (ret.h < 0f)
            {
                ret.h += 1f;
            }
        }
        return ret;
    }

    // Saturation and brightness are clamped to 0..1, so scaled values stay valid colours.
    public Color ToColor()
    {
        float v = Mathf.Clamp01(b);
        float sat = Mathf.Clamp01(s);
        // Subtracting the floor wraps any hue into 0..1, so 1.25 acts as 0.25; sector 5 falls to
        // the default case.
        float sector = (h - Mathf.Floor(h)) * 6f;
        int i = (int)sector;
        float f = sector - i;
        float p = v * (1f - sat);
        float q = v * (1f - sat * f);
        float t = v * (1f - sat * (1f - f));
        switch (i)
        {
            case 0: return new Color(v, t, p, a);
            case 1: return new Color(q, v, p, a);
            case 2: return new Color(p, v, t, a);
            case 3: return new Color(p, q, v, a);
            case 4: return new Color(t, p, v, a);
            default: return new Color(v, p, q, a);
        }
    }
}
