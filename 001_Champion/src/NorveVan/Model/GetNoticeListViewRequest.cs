/*
 * Notice-list page endpoint. Only its two base addresses differ from the lobby variant; the
 * parameter template, URL building and live-host origin rewrite are all inherited.
 */
using Champion.Util;
using Evdebex.GameAuth;
using TelteRex.Consts;
using UnityEngine;

namespace NorveVan.Model
{
    public class GetNoticeListViewRequest : GetNoticeViewRequest
    {
        public override string TestUrl
        {
            get
            {
                var url = "http://ts-notice-ext.blueharbor.example:10025/list";

                return url;
            }
        }

        public override string LiveUrl
        {
            get
            {
                var url = "http://notice-ext.blueharbor.example:10025/list";

                return url;
            }
        }
    }
}
