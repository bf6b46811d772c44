// Stand-in for the clipboard plugin: ClipboardBinding, in the global namespace because callers name it without
// the plugin's namespace. The clipboard is a text kept in memory.
using System;

public static class ClipboardBinding
{
    private static string text = "";

    public static void SetMessage(string message) { text = message ?? ""; }

    public static void GetMessage(Action<string> callback)
    {
        if (callback != null) callback(text);
    }
}
