/*
 * Holds the service-status reply and turns it into a message to show. Code, Msg, Url and ext come
 * straight from the JSON mapping, and the response parser fills VersionStatus and the two nested
 * message objects. ParseExtData and ParseGlobalMsg derive the remaining properties on demand.
 * GetMessage prefers the localized global message over the plain Msg.
 */
using System; 
using System.Collections.Generic; 
using TelteRex.LitJson;

namespace NorveVan.Model
{
    public class GetGameStatusResult : NorveVanResult
    {
        #region Json properties
        /// <summary> GetServiceInfo를 통해 받아옴
        /// 1: 점검
        /// 2: 마켓 업데이트 알림
        /// </summary> 

        [JsonAttrib(Name = "Code")]
        public string Code { get; private set; }

        /// <summary>GetServiceInfo를 통해 받아옴</summary> 
        [JsonAttrib(Name = "Msg")]
        public string Msg { get; private set; }

        /// <summary> GetServiceInfo를 통해 받아옴</summary> 
        [JsonAttrib(Name = "Url")]
        public string Url { get; private set; }

        /// <summary> GetServiceInfo를 통해 받아옴</summary> 
        [JsonAttrib(Name = "ext")]
        public string ExtData { get; private set; }

        #endregion

        /// <summary>
        /// ResourcesUrl and ResourcesKey stay null until ParseExtData runs on an ext value with at
        /// least two comma-separated pieces.
        /// </summary>
        public string ResourcesUrl { get; private set; }
        public string ResourcesKey { get; private set; }

        public string VersionStatus { get; internal set; }

        /// <summary>
        /// Filled by GetGameStatusResponse.ParseResult only when the reply has a globalMsg object;
        /// otherwise these stay null.
        /// </summary>
        public MaintenanceInfo MaintenanceMsg { get; internal set; }
        public MarketUpdateInfo MarketUpdateMsg { get; internal set; }
        /// <summary>
        /// Set only by ParseGlobalMsg. A later call that finds no messages leaves the earlier value
        /// in place.
        /// </summary>
        public string GlobalMsg { get; private set; }

        public class MaintenanceInfo
        {
            [JsonAttrib(Name = "utcStartTime")]
            public string UtcStartTime { get; private set; }
            [JsonAttrib(Name = "utcEndTime")]
            public string UtcEndTime { get; private set; }
            [JsonAttrib(Name = "messages")]
            public Dictionary<string, string> Messages { get; private set; }
        }

        public class MarketUpdateInfo
        {
            [JsonAttrib(Name = "messages")]
            public Dictionary<string, string> Messages { get; private set; }
        }

        /// <summary>
        /// Rebuilds the global message on every call, so the answer follows the current Code and
        /// message objects. When no localized text was built, it falls back to Msg.
        /// </summary>
        public string GetMessage()
        {
            ParseGlobalMsg();

            if (string.IsNullOrEmpty(GlobalMsg))
            {
                return Msg;
            }
            else
            {
                return GlobalMsg;
            }
        }

        public void ParseExtData()
        {
            if (string.IsNullOrEmpty(ExtData))
            {
                return;
            }

            // Example: "k,v,x" gives key "k" and URL "v", and pieces past the second are ignored.
            // A single piece leaves both properties unchanged.
            var data = ExtData.Split(',');

            if (data == null || 2 > data.Length)
            {
                return;
            }
            
            this.ResourcesKey = data[0];
            this.ResourcesUrl = data[1];
        }

        public void ParseGlobalMsg()
        {
            // Code must already be set, because a null Code throws here. The Messages dictionary
            // of the chosen object must also be non-null.
            if (Code.Equals("1"))
            {
                if (MaintenanceMsg != null)
                {
                    string message = null;

                    if (MaintenanceMsg.Messages.Count > 0)
                    {
                        message = NorveVanHelper.GetLocaleMessage(MaintenanceMsg.Messages);
                        // Maintenance text is the localized message followed by a second line with
                        // the local start and end times, e.g. "Down\n(start ~ end)".
                        string maintenanceTime = NorveVanHelper.GetMaintenanceTime(MaintenanceMsg.UtcStartTime, MaintenanceMsg.UtcEndTime);
                        GlobalMsg = string.Format("{0}\n{1}", message, maintenanceTime);
                    }
                }
            }
            else if (Code.Equals("2"))
            {
                if (MarketUpdateMsg != null)
                {
                    string message = null;
                    if (MarketUpdateMsg.Messages.Count > 0)
                    {
                        message = NorveVanHelper.GetLocaleMessage(MarketUpdateMsg.Messages);
                        // Market-update text is the localized message alone, with no time line.
                        GlobalMsg = message;
                    }
                }
            }
        }
    }
}
