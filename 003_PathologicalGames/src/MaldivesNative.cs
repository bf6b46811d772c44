/*
 * Bridges Unity C# to Android Java APIs for local notifications, locale and country lookup,
 * advertising id, the XignCode client, vibration, OBB and Play services checks, and free disk
 * space. The outer static methods mostly forward to the nested Android class. That class lazily
 * caches the current activity and the vibrator service in static fields, so later calls reuse
 * them. Each Java call is guarded by a platform check or a null activity test, so on other
 * platforms the methods return defaults instead of touching Java. Several also swallow Java
 * exceptions and return those same defaults.
 */
using UnityEngine;
using System;

public static class MaldivesNative
{
    /// <summary>
    /// Passes id, title, desc and deltaSecs to the static RegisterNotification method of the
    /// activity class; off Android it does nothing, and Java exceptions are not caught here.
    /// </summary>
    public static void RegisterLocalNotification(int id, string title, string desc, int deltaSecs) {
        if (Application.platform == RuntimePlatform.Android) {
            var androidJC = new AndroidJavaClass("com.pelvedex.maldives.UnityPlayerActivity");
            androidJC.CallStatic("RegisterNotification", id, title, desc, deltaSecs);
        }
    }

    /// <summary>
    /// Off Android this is a no-op, like the other notification calls.
    /// </summary>
    public static void UnactiveLocalNotification(int id) {
        if (Application.platform == RuntimePlatform.Android) {
            var androidJC = new AndroidJavaClass("com.pelvedex.maldives.UnityPlayerActivity");
            androidJC.CallStatic("UnactiveNotification", id);
        }
    }

    public static void ActiveLocalNotification(int id) {
        if (Application.platform == RuntimePlatform.Android) {
            var androidJC = new AndroidJavaClass("com.pelvedex.maldives.UnityPlayerActivity");
            androidJC.CallStatic("ActiveNotification", id);
        }
    }

    /// <summary>
    /// Returns the Java default locale string, such as "ko_KR" (language, underscore, country), or
    /// an empty string off Android.
    /// </summary>
    public static string GetDeviceLocaleCode() {
        return MaldivesNative.Android.GetLocaleCode();
    }

    public static class Android
    {
        /// <summary>
        /// Filled by the vibratorService getter and stays null if no activity exists or the service
        /// lookup returns null.
        /// </summary>
        private static AndroidJavaObject _vibratorService;

        /// <summary>
        /// Fetches UnityPlayer.currentActivity once and caches it; off Android it stays null and is
        /// re-checked on every access, so every member that tests it falls back to its default.
        /// </summary>
        private static AndroidJavaObject currentActivity {
            get
            {
                if (_currentActivity == null) {
                    if (Application.platform == RuntimePlatform.Android) {
                        var androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        _currentActivity = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
                    }
                }
                return _currentActivity;
            }
        }
        private static AndroidJavaObject _currentActivity = null;

        private static AndroidJavaObject vibratorService {
            get
            {
                if (_vibratorService == null) {
                    if (currentActivity != null) {
                        // Reads the VIBRATOR_SERVICE constant through the activity object, then
                        // asks the activity for that system service; the cached result means the
                        // JNI lookup runs only until it succeeds.
                        string VIBRATOR_SERVICE = currentActivity.GetStatic<string>("VIBRATOR_SERVICE");
                        _vibratorService = currentActivity.Call<AndroidJavaObject>("getSystemService", VIBRATOR_SERVICE);
                    }
                }
                return _vibratorService;
            }
        }
        public static string GetLocaleCode() {
            string localeCode = string.Empty;
            if (Application.platform == RuntimePlatform.Android) {
                using (var locale = new AndroidJavaClass("java.util.Locale")) {
                    using (var localeDefault = locale.CallStatic<AndroidJavaObject>("getDefault")) {
                        localeCode = localeDefault.Call<string>("toString");
                    }
                }
            }
            return localeCode;
        }

        /// <summary>
        /// Reads the network country ISO code, typically lower case such as "kr"; any Java
        /// exception is swallowed and yields an empty string, which makes GetCountryCode fall
        /// through to the locale.
        /// </summary>
        public static string GetISOCountryCode() {
            string countryCode = string.Empty;
            try {
                if (Application.platform == RuntimePlatform.Android) {
                    using (AndroidJavaObject tm = new AndroidJavaObject("android.telephony.TelephonyManager")) {
                        countryCode = tm.Call<string>("getNetworkCountryIso");
                    }
                }
            } catch(Exception e) {
            }
            return countryCode;
        }

        /// <summary>
        /// Reads the country of the activity's resource configuration locale, e.g. "KR"; with no
        /// activity or on any exception it returns an empty string.
        /// </summary>
        public static string GetLocaleCountryCode() {
            string countryCode = string.Empty;
            try {
                if (currentActivity != null) {
                    using (AndroidJavaObject res = currentActivity.Call<AndroidJavaObject>("getResources")) {
                        using (AndroidJavaObject config = res.Call<AndroidJavaObject>("getConfiguration")) {
                            using (AndroidJavaObject loc = config.Get<AndroidJavaObject>("locale")) {
                                countryCode = loc.Call<string>("getCountry");
                            }
                        }
                    }
                }
            }catch(Exception e) {
            }
            return countryCode;
        }

        /// <summary>
        /// Uses the application context of the cached activity; with no activity or on any
        /// exception the result is an empty string, never null.
        /// </summary>
        public static string GetAdvertisingId() {
            string adId = string.Empty;
            try {
                if (currentActivity != null) {
                    using (AndroidJavaClass adClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient")) {
                        using (AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext")){
                            using (AndroidJavaObject adInfo = adClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", applicationContext)) {
                                adId = adInfo.Call<string>("getId");
                            }
                        }
                    }
                }
            } catch(Exception e) {
            }
            return adId;
        }

        /// <summary>
        /// Unlike the other getters this returns null, not an empty string, when off Android or
        /// when the Java call throws, so callers must handle null.
        /// </summary>
        public static string GetXignCodeCookie() {
            string cookie = null;
            try {
                if (Application.platform == RuntimePlatform.Android) {
                    using (var xCClient = new AndroidJavaClass("com.wellbia.xigncode.XigncodeClient")) {
                        using (AndroidJavaObject xc = xCClient.CallStatic<AndroidJavaObject>("getInstance")) {
                            cookie = xc.Call<string>("getCookie");
                        }
                    }
                }
            } catch(Exception e) {
            }
            return cookie;
        }

    /// <summary>
    /// Off Android or when the Java call throws, the user info is silently not set.
    /// </summary>
    public static void SetXignCodeUserInfo(string uid) {
        try {
            if (Application.platform == RuntimePlatform.Android) {
                using (var xCClient = new AndroidJavaClass("com.wellbia.xigncode.XigncodeClient")) {
                    using (AndroidJavaObject xc = xCClient.CallStatic<AndroidJavaObject>("getInstance")) {
                        xc.Call("setUserInfo", uid);
                    }
                }
            }
        } catch(Exception e) {
            }
        }

       	/// <summary>
       	/// Silently skips when not on Android or when no vibrator service was obtained;
       	/// milliseconds is passed unchanged to the Java vibrate call.
       	/// </summary>
       	public static void Vibrate(long milliseconds) {
            if (Application.platform != RuntimePlatform.Android) {
                return;
            }
            if (vibratorService == null) {
                return;
            }
            vibratorService.Call("vibrate", milliseconds);
        }

        /// <summary>
        /// Calls the activity's own CanReadObb method; with no activity, as in the editor, it
        /// returns false.
        /// </summary>
        public static bool CanReadObb(bool primaryOnly) {
            if (currentActivity != null) {
                return currentActivity.Call<bool>("CanReadObb", primaryOnly);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns true off Android so other platforms never fail this check; on Android the Java
        /// result is returned as is, with no exception handling.
        /// </summary>
        public static bool CheckGooglePlayService(bool showDialog) {
            if (Application.platform != RuntimePlatform.Android) {
                return true;
            }
            var androidJC = new AndroidJavaClass("com.pelvedex.maldives.UnityPlayerActivity");
            bool installed = androidJC.CallStatic<bool>("CheckGooglePlayService", showDialog);
            return installed;
        }
    }

    /// <summary>
    /// Defaults to long.MaxValue, so off Android or when StatFs throws, any free-space check
    /// passes. Example: 1,000 available blocks of 4,096 bytes give 4,096,000 bytes.
    /// </summary>
    public static long GetFreeDiskspace(string storagePath) {
        long freeSpace = long.MaxValue;
        if (Application.platform == RuntimePlatform.Android) {
            try {
                using (AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", storagePath)) {
                    long blocks = statFs.Call<long>("getAvailableBlocksLong");
                    long blockSize = statFs.Call<long>("getBlockSizeLong");
                    freeSpace = blocks * blockSize;
                }
            }
            catch(Exception e) {
                // Ignore this exception
            }
        }
        return freeSpace;
    }

    /// <summary>
    /// Returned by GetCountryCode when neither the network nor the locale yields a code.
    /// </summary>
    public static readonly string UnknownCountryCode = "ZZ";
    public static readonly string DomesticCountryCode = "KR";

    /// <summary>
    /// Tries the network country first, then the configuration locale, upper-casing whichever is
    /// non-empty first; e.g. network "" and locale "kr" give "KR".
    /// </summary>
    public static string GetCountryCode() {
        string countryCode = null;
        countryCode = MaldivesNative.Android.GetISOCountryCode();
        if (!string.IsNullOrEmpty(countryCode)) {
            return countryCode.ToUpper();
        }
        countryCode = MaldivesNative.Android.GetLocaleCountryCode();
        if (!string.IsNullOrEmpty(countryCode)) {
            return countryCode.ToUpper();
        }
        return UnknownCountryCode;
    }

    /// <summary>
    /// Exact comparison works because GetCountryCode upper-cases its result; an unknown country
    /// ("ZZ") counts as not domestic.
    /// </summary>
    public static bool IsDomestic() {
        string countryCode = GetCountryCode();
        return (countryCode == DomesticCountryCode);
    }

    public static string GetAdvertisingId() {
        string adId = null;
        adId = MaldivesNative.Android.GetAdvertisingId();
        return adId;
	}

    /// <summary>
    /// Unlike the other getters, a failure here is logged before the empty string is returned.
    /// </summary>
    public static string GetPhoneNumber() {
        string phoneNumber = string.Empty;
        try {
            if (Application.platform == RuntimePlatform.Android) {
                using (AndroidJavaObject jb = new AndroidJavaObject("android.telephony.TelephonyManager")) {
                    phoneNumber = jb.Call<string>("getLine1Number");
                }
            }
        } catch(Exception e) {
            Debug.LogError(e);
        }
        return phoneNumber;
    }

    public static string GetXignCodeCookie(){
        return MaldivesNative.Android.GetXignCodeCookie();
    }

    public static void SetXignCodeUserInfo(string uid) {
        MaldivesNative.Android.SetXignCodeUserInfo(uid);
    }

    public static void Vibrate(long milliseconds) {
        MaldivesNative.Android.Vibrate(milliseconds);
    }

    /// <summary>
    /// Returns the id of Unity's Social local user, not an account name, and makes no Android call.
    /// </summary>
    public static string getFirstAccountName() {
        return UnityEngine.Social.localUser.id;

    }
}
