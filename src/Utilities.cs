using System.Globalization;

/// <summary>
/// Helpers shared by the whole game: text, rewards, enums, UI and collections.
/// </summary>
public static class Utilities
{
    /// <summary>The inline icon of a value or item, as a TextMeshPro sprite tag.</summary>
    public static string GetIcon(string key)
    {
        return "<sprite name=\"" + key + "\">";
    }

    public static string AddCommas(double value)
    {
        return System.Math.Floor(value).ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string AddCommas(long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string AddCommas(int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
