// Stand-in for the native share plugin (global NativeShare): there is no system share sheet here, so nothing is
// shared.
public static class NativeShare
{
    public static void Share(string body, string filePath = null, string url = null, string subject = "", string mimeType = "text/html", bool chooser = false, string chooserText = "Select sharing app") { }

    public static void ShareInvite(string subject, string filePath, string body, string mimeType) { }
}
