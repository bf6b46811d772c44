/*
 * Case-insensitive ordinal substring test that treats a null or empty source or search string as
 * no match.
 */
using System;

public class StringUtil
{
    public static bool ConstainsIgnoreCase(string src, string search)
    {
        if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(search))
        {
            return false;
        }

        return src.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
