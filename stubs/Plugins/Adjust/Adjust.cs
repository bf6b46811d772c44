// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): Adjust, AdjustConfig, AdjustEvent,
// AdjustEnvironment, AdjustLogLevel and the settings asset AdjustSettings. Nothing is tracked or sent: the calls
// only keep what they are given.
namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    public enum AdjustLogLevel { Verbose, Debug, Info, Warn, Error, Assert, Suppress }

    // The app's Adjust settings; none are shipped here, so the token is empty and no app secret is used.
    public class AdjustSettings
    {
        private static AdjustSettings instance;

        public static AdjustSettings Instance { get { return instance ?? (instance = new AdjustSettings()); } }

        public string AppToken = "";
        public bool UseAppSecret;
        public long SecretId, Info1, Info2, Info3, Info4;
    }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment) { AppToken = appToken; Environment = environment; }

        public string AppToken { get; private set; }
        public AdjustEnvironment Environment { get; private set; }
        public AdjustLogLevel LogLevel { get; private set; }

        public void setLogLevel(AdjustLogLevel logLevel) { LogLevel = logLevel; }
        public void setSendInBackground(bool sendInBackground) { }
        public void setEventBufferingEnabled(bool eventBufferingEnabled) { }
        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink) { }
        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4) { }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { EventToken = eventToken; }

        public string EventToken { get; private set; }

        public void setRevenue(double amount, string currency) { }
        public void addPartnerParameter(string key, string value) { }
    }

    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig) { }
        public static void trackEvent(AdjustEvent adjustEvent) { }
    }
}
