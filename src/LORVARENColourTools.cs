using System.Globalization;
using UnityEngine;

public static class LORVARENColourTools
{
    /// <summary>
    /// Turns "RRGGBB" or "RRGGBBAA" (a leading '#' and surrounding spaces or '\r' allowed) into a
    /// Color. Without an alpha pair the colour is opaque, e.g. "FF8000" gives (1, 0.5, 0, 1).
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.Trim().TrimStart('#');

        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;

        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
