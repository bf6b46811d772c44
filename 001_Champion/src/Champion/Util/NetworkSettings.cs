/*
 * Holds network timeout and retry settings and picks a response timeout per locale from a
 * serialized list. Init builds a case-insensitive lookup table from that list. Set stores the
 * chosen locale's timeout, and the retry overload scales that stored value by the attempt number,
 * up to a cap.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Champion.Util {
    /// 네트워크 공통 설정.
    public class NetworkSettings : Settings<NetworkSettings> {
        [SerializeField]
        private int _DefaultTimeoutSeconds;
        /// 응답 Time out 기본 값.
        public int TimeoutSeconds { get; private set; }

        [SerializeField]
        private int _RetryCountMax;
        /// 재시도 횟수 최대 값.
        public int RetryCountMax { get { return _RetryCountMax; } }

        [SerializeField]
        private int _RetryTimeoutSecondsMax;

        [Serializable]
        private class LocaleSettings {
            public string                 locale;
            public int                    timeOutSeconds;
        }
        [SerializeField]
        private LocaleSettings[]          locales;
        private Dictionary<string, LocaleSettings>
                                          localeTable;

        public void Set(string locale) {
            this.TimeoutSeconds = this.GetTimeoutSeconds(locale);
        }

        public int GetTimeoutSeconds(string locale) {
            int outSeconds = this._DefaultTimeoutSeconds;

            // The default is used when the table is not built yet or the locale has no entry.
            if (this.localeTable != null) {
                LocaleSettings settings = null;
                this.localeTable.TryGetValue(locale, out settings);
                if (settings != null) {
                    outSeconds = settings.timeOutSeconds;
                }
            }
            return outSeconds;
        }
        public int GetTimeoutSeconds(int retryCount) {
            if (0 == retryCount) {
                return this.TimeoutSeconds;
            }
            // With a timeout of 10, retryCount 2 and a cap of 25, this gives Min(25, 30) = 25.
            int outSeconds = Mathf.Min(this._RetryTimeoutSecondsMax, this.TimeoutSeconds * (retryCount+1));
            return outSeconds;
        }

        protected override void Init() {
            base.Init();

            if (this.localeTable == null) {
                this.localeTable = new Dictionary<string, LocaleSettings>(StringComparer.OrdinalIgnoreCase);

                if (this.locales != null) {
                    foreach (var locale in this.locales) {
                        // If two entries differ only in letter case, the later one wins.
                        this.localeTable[locale.locale] = locale;
                    }
                }
            }
        }
    }
}
