/*
 * Notice base-info endpoint, which the notice-view requests also derive from. Its template carries
 * the store, zone, language and country placeholders that Substituir fills.
 */
using Champion.Util;
using Evdebex.GameAuth;
using TelteRex.Consts;
using System;
using UnityEngine;

namespace NorveVan.Model
{
    public class GetNoticeUrlRequest : NorveVanRequest
    {
        public override string TestUrl
        {
            get
            {
                var url = "http://ts-notice-ext.blueharbor.example:10025/api/baseinfo";

                return url;
            }
        }

        public override string LiveUrl
        {
            get
            {
                var url = "http://notice-ext.blueharbor.example:10025/api/baseinfo";

                return url;
            }
        }

        public override string Parameter
        {
            get
            {
                var parameter = "ssn=$SSN$&market=$MARKET$&zone=$ZONE$&lang=$LANG$&country=$COUNTRY$";
                return parameter;
            }
        }

        public override string GetOriginUrl(string url)
        {
            // Only the live host prefix is swapped for the alternate host. Test addresses don't
            // contain that prefix and pass through unchanged, and null or empty input goes to the
            // base identity.
            if (string.IsNullOrEmpty(url) == false)
            {
                return url.Replace("http://notice-ext.blueharbor.example:10025", "http://ng-cp.blueharbor.example:10025");
            }

            return base.GetOriginUrl(url);
        }
    }
}
