using UnityEngine;

public static class ColorExtensions
{
    /// <summary>
    /// Moves the colour towards black by amount, 0 leaving it and 1 giving black. Alpha is kept.
    /// </summary>
    public static Color Darken(this Color color, float amount)
    {
        return new Color(color.r * (1f - amount), color.g * (1f - amount), color.b * (1f - amount), color.a);
    }

    public static Color WithAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    /// <summary>
    /// The same colour, fully transparent.
    /// </summary>
    public static Color Transparentize(this Color color)
    {
        return color.WithAlpha(0f);
    }
}
