// Stand-in for the clipboard plugin: ClipboardBinding, in the global namespace because one caller names it without
// a using; another caller imports the plugin's namespace ClipboardHelper, which is declared (empty) for it.
// The clipboard is a text kept in memory.
using System;

namespace ClipboardHelper { }

public static class ClipboardBinding
{
    private static string text = "";

    public static void SetMessage(string message) { text = message ?? ""; }

    public static void GetMessage(Action<string> callback)
    {
        if (callback != null) callback(text);
    }
}
