/// <summary>Small text helpers of the UI.</summary>
public static class UIUtil
{
    /// <summary>Time format of the UI's countdowns (hours, minutes, seconds).</summary>
    public const string CommonHHMMSSTimeFormat = @"hh\:mm\:ss";

    /// <summary>Turns the "\n" written in table texts into line breaks, so the label wraps there.</summary>
    public static string GetStringWithWordWrap(string text)
    {
        return string.IsNullOrEmpty(text) ? text : text.Replace("\\n", "\n");
    }
}
