using UnityEngine;

/// <summary>Colour helpers.</summary>
public static class ColorExtensions
{
    /// <summary>
    /// Reads "r,g,b" or "r,g,b,a" with each part 0 to 255, e.g. "56,0,0,170"; alpha defaults to 255,
    /// and a missing or unreadable text gives white.
    /// </summary>
    public static Color ParseFromIntValues(string text)
    {
        if (string.IsNullOrEmpty(text)) return Color.white;
        string[] parts = text.Split(',');
        if (parts.Length < 3) return Color.white;
        float[] c = { 0f, 0f, 0f, 255f };
        for (int i = 0; i < parts.Length && i < 4; i++)
        {
            int v;
            if (!int.TryParse(parts[i].Trim(), out v)) return Color.white;
            c[i] = Mathf.Clamp(v, 0, 255);
        }
        return new Color(c[0] / 255f, c[1] / 255f, c[2] / 255f, c[3] / 255f);
    }
}
