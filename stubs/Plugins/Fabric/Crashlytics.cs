// Stand-in for Fabric's crash reporting SDK (namespace Fabric.Crashlytics): nothing is reported anywhere.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString) { }
        public static void SetUserIdentifier(string identifier) { }
    }
}
