/*
 * Serializable settings for one ad unit id with a retry delay.
 */
using System;
using UnityEngine;

namespace Champion.Advertisement {
    [Serializable]
    public class AudienceConfig {
        [SerializeField] public string Unitd;

        public const string TestUnitId = "ca-app-pub-3940256099942544/5224354917";

        /// <summary>
        /// Reads and writes the same PlayerPrefs key as AdmobConfig.TestDeviceId, so setting either
        /// changes both.
        /// </summary>
        public static string TestDeviceId {
            get => PlayerPrefs.GetString("Ad/TestDeviceId");
            set => PlayerPrefs.SetString("Ad/TestDeviceId", value);
        }

        [SerializeField] public float RetryTime = 60;
        /// <summary>
        /// True only when Unitd is non-empty; a whitespace-only id still passes.
        /// </summary>
        public bool isValid {
            get {
                bool r = true;
                r &= !string.IsNullOrEmpty(Unitd);
                return r;
            }
        }
    }
}
