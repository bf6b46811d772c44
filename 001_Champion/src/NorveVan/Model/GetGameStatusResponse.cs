/*
 * Pairs the service-status request with GetGameStatusResult. It fills the parts of the result that
 * the attribute mapping cannot reach: the nested maintenance and market-update messages, and the
 * data.versionStatus string.
 */
using System; 
using Champion.Util;
using TelteRex.LitJson;

namespace NorveVan.Model
{
    public class GetGameStatusResponse : NorveVanResponse
    {
        protected override Type requestType
        {
            get
            {
                return typeof(GetGameStatusRequest);
            }
        }

        protected override Type resultType
        {
            get
            {
                return typeof(GetGameStatusResult);
            }
        }

        public GetGameStatusResult GetGameStatusResult
        {
            get
            {
                return Result as GetGameStatusResult;
            }
        }

        internal override NorveVanResult ParseResult(string json)
        {
            // The same text is parsed twice: once into the typed result through its JsonAttrib
            // names, and once as a generic JsonData tree so the nested objects can be read.
            var result = JsonMapper.ToObject(json, resultType) as GetGameStatusResult;
            var jsonData = JsonMapper.ToObject(json);

            if (jsonData.ContainsKey("globalMsg"))
            {
                // Each nested object is written back to JSON and mapped again so it lands in its
                // typed class. Both the maintenance and marketUpdate keys are read whenever
                // globalMsg exists.
                var maintenance = jsonData["globalMsg"]["maintenance"].ToJson().ToString();
                var marketUpdate = jsonData["globalMsg"]["marketUpdate"].ToJson().ToString();

                result.MaintenanceMsg = JsonMapper.ToObject(maintenance, typeof(GetGameStatusResult.MaintenanceInfo)) as GetGameStatusResult.MaintenanceInfo;
                result.MarketUpdateMsg = JsonMapper.ToObject(marketUpdate, typeof(GetGameStatusResult.MarketUpdateInfo)) as GetGameStatusResult.MarketUpdateInfo;
            }

            if (jsonData.ContainsKey("data"))
            {
                result.VersionStatus = jsonData["data"].GetObject<string>("versionStatus");
            }

            return result;
        }
    }
}
