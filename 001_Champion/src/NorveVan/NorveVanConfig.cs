/*
 * Inspector-serialized settings for the web service: game identifiers, store, network values, a
 * community link and per-language terms links. Substituir turns a query template into concrete
 * values, and GetTerms picks the terms set for a language.
 */
using Champion;
using Evdebex.StringTable; 
using UnityEngine; 

namespace NorveVan
{
    [System.Serializable]
    public class NorveVanConfig
    {
        /// <summary> 게임 식별 번호 </summary>
        [SerializeField, Tooltip("Blueharbor에서 관리하는 게임 식별 번호")]
        private string _ssn;
        /// <summary> 게임 번들 문자열 </summary>
        [SerializeField, Tooltip("Blueharbor에서 관리하는 게임 번들 문자열")]
        private string _bundleid;
        /// <summary> 상점 코드 </summary>
        [SerializeField, Tooltip("상점 코드")]
        private Market _market;
        /// <summary> 통신 대기 시간 </summary>
        [SerializeField, Tooltip("서버 통신시 타임아웃 시간(초)")]
        private float _timeOutSecond = 5.0f;
        /// <summary> 통신 재시도 </summary>
        [SerializeField, Tooltip("서버 통신시 재시도 횟수")]
        private int _retryCount = 2;
        /// <summary> 공식카페 주소 </summary>
        [SerializeField, Tooltip("Blueharbor 에서 관리하는 공식카페 주소")]
        string _CommunityUrl;

        [SerializeField]
        public Terms termsEN;

        [SerializeField]
        public Terms termsKR;


        public string Ssn { get { return _ssn; } }
        public string Bundleid { get { return _bundleid; } }
        public Market Market { get { return _market; } }
        public float timeOutSecond { get { return _timeOutSecond; } }
        public int retryCount { get { return _retryCount; } }
        public string communityURL { get { return _CommunityUrl; } }

        /// <summary>
        /// Always Korea, so $ZONE$ always becomes that enum's integer value.
        /// </summary>
        public ZoneCode zone
        {
            get { return ZoneCode.Korea; }
        }

        /// <summary>
        /// Derived from the user language on every read. Substituir turns underscores into hyphens,
        /// so a name like en_US becomes en-US.
        /// </summary>
        public Lang lang
        {
            get
            {
                return MaldivesLocale.ConvertToLang( MaldivesLocale.userLanguage);
            }
        }

        /// <summary>
        /// Replaces each known placeholder everywhere it appears, and unknown ones such as $USN$ or
        /// $GUSN$ stay for the caller. A null value, such as an unset ssn, removes its placeholder,
        /// because String.Replace treats a null replacement as empty.
        /// </summary>
        public string Substituir(string parameter)
        {
            string[][] e = new string[][]
            {
                new string[] { "$SSN$", _ssn},
                new string[] { "$BUNDLEID$", _bundleid },
                new string[] { "$MARKET$", ((int)_market).ToString() },
                new string[] { "$GAMEVERSION$", BuildVersion.Version },
                new string[] { "$LANG$", lang.ToString().Replace('_', '-') },
                new string[] { "$ZONE$", ((int)zone).ToString() },
                new string[] { "$COUNTRY$", MaldivesNative.GetCountryCode() }
            };
            for (int i = 0; i < e.GetLength(0); i++)
            {
                parameter = parameter.Replace(e[i][0], e[i][1]);
            }

            return parameter;
        }

        /// <summary>
        /// Only ko_KR gets the Korean set; every other language, Common included, falls back to
        /// English.
        /// </summary>
        public Terms GetTerms(LangId language)
        {
            switch (language)
            {
                case LangId.ko_KR:
                    return termsKR;
            }
            return termsEN;
        }

        [System.Serializable]
        public struct Terms
        {
            public string policy;
            public string privacy;
            public string cancel;
        }
    }
}
