/// <summary>
/// Formats crash messages with a "[CRASH] n)" prefix, where n is a counter shared by both
/// overloads.
/// </summary>
public static class CrashTest
{
    static int sequence = 0;

    public static void Log(object message)
    {
        string msg = string.Format("[CRASH] {0}) {1}", sequence++, message);
    }

    public static void Log(string message, params object[] param)
    {
        // The caller's format arguments are expanded first, then prefixed like the single-argument
        // overload.
        string arg = string.Format(message, param);
        string msg = string.Format("[CRASH] {0}) {1}", sequence++, arg);
    }
}
