/*
 * Describes the service-status endpoint. It picks a fixed test address or one of two live hosts,
 * and supplies the query template whose $...$ placeholders NorveVanConfig.Substituir fills with
 * the game's identifiers, store and version.
 */
using Champion.Util;
using TelteRex.Consts;
using UnityEngine;

namespace NorveVan.Model
{
    public class GetGameStatusRequest : NorveVanRequest
    {
        public override string TestUrl
        {
            get
            {
                var url = "http://ts-udw-v2.blueharbor.example:10030/API/GetServiceInfo.aspx";
                return url;
            }
        }

        public override string LiveUrl
        {
            get
            {
                // UseOrigin is read from PlayerPrefs on every access, so flipping it before
                // building a new request switches which live host is used.
                var origin = UseOrigin == true ? "http://o-udw-v2.blueharbor.example:10030" : "http://udw-v2.blueharbor.example:10030";
                var url = string.Format("{0}/API/GetServiceInfo.aspx",origin);
                return url;
            }
        }

        public override string Parameter
        {
            get
            {
                var parameter = "ssn=$SSN$&bundleid=$BUNDLEID$&market=$MARKET$&version=$GAMEVERSION$";
                return parameter;
            }
        }
    }
}
