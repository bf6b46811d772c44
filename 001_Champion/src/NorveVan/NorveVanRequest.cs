using Evdebex.GameAuth; 
using Evdebex.StringTable; 
using Champion.Util;
using System;
using UnityEngine;
using TelteRex.Consts;
using System.Text;

namespace NorveVan
{
    public abstract class NorveVanRequest
    {
        private const string USE_UDW_ORIGIN_KEY = "UseUDWOrigin";

        public static bool UseOrigin
        {
            get
            {
                return PlayerPrefs.GetInt(USE_UDW_ORIGIN_KEY, 0) > 0;
            }
            // True stores 1 and false deletes the key, so the getter's default of 0 applies. Each
            // change is saved at once so it survives a restart.
            set
            {
                if( value == true )
                {
                    PlayerPrefs.SetInt(USE_UDW_ORIGIN_KEY, 1);
                }
                else
                {
                    PlayerPrefs.DeleteKey(USE_UDW_ORIGIN_KEY);
                }

                PlayerPrefs.Save();
            }
        }   

        public abstract string TestUrl { get; }
        public abstract string LiveUrl { get; }
        public abstract string Parameter { get; }

        public string GetRequestUrl()
        {
            StringBuilder builder = new StringBuilder();


            string baseUrl = null;

            switch (Settings<Configuration>.Instance.PelvedexEnvironment)
            {
                case PelvedexEnvironment.Live:
                    baseUrl = LiveUrl;
                    break;
                case PelvedexEnvironment.Test:
                    baseUrl = TestUrl;
                    break;
                default:
                    throw new Exception("대상서버 설정 에러");
            }

            // The rewrite runs after the environment choice, so it sees whichever base address was
            // picked.
            if( UseOrigin== true )
            {
                baseUrl = GetOriginUrl(baseUrl);
            }

            builder.Append(baseUrl);

            var param = Settings<Configuration>.Instance.norveVanConfig.Substituir(Parameter);

            // Joins with & instead of ? when the base already carries a query, so that base stays
            // valid.
            if (baseUrl.Contains("?") == false )
            {
                builder.AppendFormat("?{0}", param);
            }
            else
            {
                builder.AppendFormat("&{0}", param);
            }

            return builder.ToString();
        }

        public virtual string GetOriginUrl(string url)
        {
            return url;
        }

        internal WWW CreateWWW()
        {
            var pelvedexUrl = GetRequestUrl();
            // All spaces are dropped, including any inside substituted values.
            pelvedexUrl = pelvedexUrl.Replace(" ", string.Empty);
            return new WWW(pelvedexUrl);
        }
    }
}
