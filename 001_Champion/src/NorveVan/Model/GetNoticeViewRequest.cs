/*
 * Shared base for the notice page requests. It extends the base-info template with player
 * placeholders and builds a ready URL without sending anything.
 */
using Champion.Util;
using Evdebex.GameAuth;
using TelteRex.Consts;
using System;
using UnityEngine;

namespace NorveVan.Model
{
    public abstract class GetNoticeViewRequest :GetNoticeUrlRequest
    {
        public override string Parameter
        {
            get
            {
                //pelvedex_fp SSN + pelvedex_ptype + pelvedex_pusn + pelvedex_world + pelvedex_gusn
                var parameter = "ssn=$SSN$&market=$MARKET$&zone=$ZONE$&lang=$LANG$&country=$COUNTRY$&pelvedex_ptype=$PLATFORM$&pelvedex_pusn=$USN$&pelvedex_world=1&pelvedex_gusn=$GUSN$&pelvedex_deviceId=&pelvedex_fp=$FP$";
                return parameter;
            }
        }

        /// <summary>
        /// GetRequestUrl fills the shared placeholders first, and the player values are replaced
        /// afterwards. Example: ssn "S", platform 2, usn "U" and memberIdx 7 hash the string
        /// "S2U17" into the fp value.
        /// </summary>
        public string GetUrl(int platform, string usn, long memberIdx)
        {
            string url = GetRequestUrl();

            string ssn = Settings<Configuration>.Instance.norveVanConfig.Ssn;
            string pelvedex_ptype = platform.ToString();
            string pelvedex_gusn = memberIdx.ToString();

            string fast_string = string.Format("{0}{1}{2}{3}{4}",ssn,pelvedex_ptype,usn,1,memberIdx);
            string pelvedex_fp = ResourceManager.MakeMd5(fast_string);

            url = url.Replace("$PLATFORM$", pelvedex_ptype);
            url = url.Replace("$USN$", usn);
            url = url.Replace("$GUSN$", pelvedex_gusn);
            url = url.Replace("$FP$",pelvedex_fp);

            return url;
        }
    }
}
