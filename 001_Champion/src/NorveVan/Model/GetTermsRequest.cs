/*
 * Terms-info endpoint with a short ssn, store and zone template. It keeps the base GetOriginUrl,
 * so the UseOrigin flag leaves its address unchanged. Only the test and live environments are
 * accepted when its URL is built.
 */
using UnityEngine;
using Champion.Util;
using Evdebex.GameAuth;

namespace NorveVan.Model
{
    public class GetTermsRequest : NorveVanRequest
    {
        public override string TestUrl
        {
            get
            {
                var url = "http://ts-notice.blueharbor.example:10015/API/GetTermsInfo.aspx";
                return url;
            }
        }

        public override string LiveUrl
        {
            get
            {
                var url = "http://notice.blueharbor.example:10015/API/GetTermsInfo.aspx";
                return url;
            }
        }

        public override string Parameter
        {
            get
            {
                var parameter = "ssn=$SSN$&market=$MARKET$&zone=$ZONE$";
                return parameter;
            }
        }
    }
}
