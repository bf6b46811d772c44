/*
 * JSON result describing a linked platform account: its platform id and link type, plus a user
 * name and level.
 */
namespace Evdebex.GameAuth
{
    using TelteRex.LitJson;

    public class GetLinkResult
    {
        [JsonAttrib(Name = "PLATFORM_ID")]
        public string PlatformId { get; set; }
        
        [JsonAttrib(Name = "PLATFORM_LINK_TYPE")]
        public PlatformLinkType platformLinkType { get; set; }

        [JsonAttrib(Name = "USER_NAME")]
        public string userName { get; set; }

        [JsonAttrib(Name = "LEVEL")]
        public int level { get; set; }
    }
}
