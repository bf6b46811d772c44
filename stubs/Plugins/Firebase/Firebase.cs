// Stand-in for the Firebase SDK (namespaces Firebase, Firebase.Analytics, Firebase.DynamicLinks). Nothing is sent
// anywhere: the dependency check completes at once reporting Firebase unavailable (UnavailableOther; its callers
// continue the task on a worker thread, where "available" would have them build engine objects), analytics events
// and user properties are dropped, no dynamic link is ever received, and a "short" link is the long link built
// from its components.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckDependenciesAsync() { return Task.FromResult(DependencyStatus.UnavailableOther); }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return CheckDependenciesAsync(); }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string UserPropertySignUpMethod = "sign_up_method";

        public static void LogEvent(string name) { }
        public static void LogEvent(string name, params Parameter[] parameters) { }
        public static void SetUserProperty(string name, string property) { }
    }
}

namespace Firebase.DynamicLinks
{
    public enum DynamicLinkPathLength { Default, Unguessable }

    public class DynamicLinkOptions
    {
        public DynamicLinkPathLength PathLength { get; set; }
    }

    public class AndroidParameters
    {
        public AndroidParameters(string packageName) { PackageName = packageName; }
        public string PackageName { get; private set; }
    }

    public class IOSParameters
    {
        public IOSParameters(string bundleId) { BundleId = bundleId; }
        public string BundleId { get; private set; }
    }

    public class DynamicLinkComponents
    {
        public DynamicLinkComponents(Uri link, string dynamicLinkDomain) { Link = link; DynamicLinkDomain = dynamicLinkDomain; }

        public Uri Link { get; private set; }
        public string DynamicLinkDomain { get; private set; }
        public AndroidParameters AndroidParameters { get; set; }
        public IOSParameters IOSParameters { get; set; }

        public Uri LongDynamicLink
        {
            get { return new Uri("https://" + DynamicLinkDomain + "/?link=" + Uri.EscapeDataString(Link.ToString())); }
        }
    }

    public class ShortDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    public static class DynamicLinks
    {
        // No link ever arrives here.
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived { add { } remove { } }

        public static Task<ShortDynamicLink> GetShortLinkAsync(DynamicLinkComponents components, DynamicLinkOptions options)
        {
            return Task.FromResult(new ShortDynamicLink { Url = components.LongDynamicLink });
        }
    }
}
