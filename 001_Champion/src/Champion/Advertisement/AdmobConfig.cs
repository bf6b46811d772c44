/*
 * Serializable ad settings holding the app and unit ids, a retry delay, and a test device id kept
 * in PlayerPrefs.
 */
using System;
using UnityEngine;

namespace Champion.Advertisement {
    [Serializable]
    public class AdmobConfig {
        [SerializeField] public string AppId;
        [SerializeField] public string Unitd;

        public const string TestUnitId = "ca-app-pub-3940256099942544/5224354917";

        /// <summary>
        /// Static, so every instance shares one stored value; AudienceConfig uses the same key.
        /// </summary>
        public static string TestDeviceId {
            get => PlayerPrefs.GetString("Ad/TestDeviceId");
            set => PlayerPrefs.SetString("Ad/TestDeviceId", value);
        }

        [SerializeField] public float RetryTime = 60;
        /// <summary>
        /// True only when both ids are non-empty; RetryTime is not checked.
        /// </summary>
        public bool isValid {
            get {
                bool r = true;
                r &= !string.IsNullOrEmpty(AppId);
                r &= !string.IsNullOrEmpty(Unitd);
                return r;
            }
        }
    }
}
