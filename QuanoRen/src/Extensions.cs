/*
 * Small extension helpers for strings and Unity colours; each returns a new value or a test result
 * and leaves its input unchanged.
 */
using UnityEngine;

public static class Extensions
{
    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static string LowerCaseFirstLetter(this string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        // Lowers only the first character, culture-independently: "Socket Box" gives "socket Box".
        return char.ToLowerInvariant(value[0]) + value.Substring(1);
    }

    public static Color DuplicateWithAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }
}
