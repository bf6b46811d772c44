// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): Adjust, AdjustConfig, AdjustEvent,
// AdjustEnvironment, AdjustLogLevel and the settings asset AdjustSettings. Nothing is tracked or sent: every call
// does nothing.
namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    public enum AdjustLogLevel { Info }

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
        public AdjustConfig(string appToken, AdjustEnvironment environment) { }

        public void setLogLevel(AdjustLogLevel logLevel) { }
        public void setSendInBackground(bool sendInBackground) { }
        public void setEventBufferingEnabled(bool eventBufferingEnabled) { }
        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink) { }
        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4) { }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { }

        public void setRevenue(double amount, string currency) { }
        public void addPartnerParameter(string key, string value) { }
    }

    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig) { }
        public static void trackEvent(AdjustEvent adjustEvent) { }
    }
}
