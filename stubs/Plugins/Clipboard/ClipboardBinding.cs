// Stand-in for the clipboard plugin (namespace ClipboardHelper): the clipboard is a text kept in memory.
using System;

namespace ClipboardHelper
{
    public static class ClipboardBinding
    {
        private static string text = "";

        public static void SetMessage(string message) { text = message ?? ""; }

        public static void GetMessage(Action<string> callback)
        {
            if (callback != null) callback(text);
        }
    }
}
