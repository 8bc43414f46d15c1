/*
 * Holds a fixed palette of seven player colours, each stored as a list of shades of which only the
 * first entry is defined here. GetColorList returns the first shade of each colour, GetColorName
 * maps a colour back to its name by comparing it against every shade, and GetColorShade finds a
 * colour's shade list by its first entry and returns one shade by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerColor  {
    /// <summary>
    /// Color32 channels convert to Color by dividing by 255, so equality checks elsewhere compare
    /// against those converted float values.
    /// </summary>
    public static readonly List<Color> Yellow = new List<Color>() { new Color32(252, 238, 33, 255) };
    public static readonly List<Color> Orange = new List<Color>() { new Color32(241, 89, 43, 255) };
    public static readonly List<Color> Purple = new List<Color>() { new Color32(111, 65, 153, 255) };
    public static readonly List<Color> Green = new List<Color>() { new Color32(57, 181, 74, 255) };
    public static readonly List<Color> Blue = new List<Color>() { new Color32(72, 131, 196, 255) };
    public static readonly List<Color> Red = new List<Color>() { new Color32(188, 0, 0, 255) };
    public static readonly List<Color> Pink = new List<Color>() { new Color32(197, 86, 160, 255) };

    public static List<List<Color>> GetShadeList() {
        var result = new List<List<Color>>();
        result.Add(Yellow);
        result.Add(Orange);
        result.Add(Purple);
        result.Add(Green);
        result.Add(Blue);
        result.Add(Red);
        result.Add(Pink);
        return result;
    }

    public static List<Color> GetColorList() {
        var result = new List<Color>();
        result.Add(Yellow[0]);
        result.Add(Orange[0]);
        result.Add(Purple[0]);
        result.Add(Green[0]);
        result.Add(Blue[0]);
        result.Add(Red[0]);
        result.Add(Pink[0]);
        return result;
    }

    /// <summary>
    /// The names are checked in the listed order, and an empty string comes back when the colour
    /// matches no shade.
    /// </summary>
    public static string GetColorName(Color color) {
        string result = string.Empty;

        if (ColorEqualsShade(color, Yellow))
            result = "Yellow";
        else if (ColorEqualsShade(color, Orange))
            result = "Orange";
        else if (ColorEqualsShade(color, Purple))
            result = "Purple";
        else if (ColorEqualsShade(color, Green))
            result = "Green";
        else if (ColorEqualsShade(color, Blue))
            result = "Blue";
        else if (ColorEqualsShade(color, Red))
            result = "Red";
        else if (ColorEqualsShade(color, Pink))
            result = "Pink";

        return result;
    }

    /// <summary>
    /// Loops over all shades instead of stopping early; the result is true if any shade is exactly
    /// equal.
    /// </summary>
    static bool ColorEqualsShade(Color color, List<Color> colorShades) {
        bool result = false;

        foreach (var colorShade in colorShades)
            if (color.Equals(colorShade))
                result = true;

        return result;
    }

    public static Color GetColorShade(Color color, int index) {
        // The colour must be the first shade of a palette entry, or Find returns null and the
        // indexer throws; each list here has one shade, so only index 0 is in range.
        return GetShadeList().Find(s => s[0].Equals(color))[index];
    }
}
