/*
 * Login request read from JSON. It carries game, device and push tokens, the purchase market and
 * OS, the client's language, time zone and device details, platform info, game version, nation and
 * an advertising id.
 */
namespace Evdebex.GameAuth
{
    using TelteRex.LitJson;

    public class LoginParam
    {
        /// <summary>
        /// gameToken and platformInfo are public fields rather than properties.
        /// </summary>
        [JsonAttrib(Name = "GameToken")]
        public string gameToken;


        /// <summary>
        /// True only when gameToken is neither null nor empty. Both null and "" give false, while "
        /// " gives true because whitespace is not checked.
        /// </summary>
        public bool isValidGameToken { get { return !string.IsNullOrEmpty(gameToken); } }


        [JsonAttrib(Name = "DeviceToken")]
        public string deviceToken { get; set; }


        [JsonAttrib(Name = "ApnsToken")]
        public string apnsToken { get; set; }

        // OS 정보
        [JsonAttrib(Name = "PurchaseMarket")]
        public MarketType PurchaseMarket { get; set; }

        [JsonAttrib(Name = "OS")]
        public OSType OS { get; set; }

        [JsonAttrib(Name = "OSVersion")]
        public string OSVersion { get; set; }

        [JsonAttrib(Name = "Language")]
        public string Language { get; set; }

        // 접속하는 타임존
        [JsonAttrib(Name = "TimeZone")]
        public short TimeZone { get; set; }

        // 유저 휴대번호
        [JsonAttrib(Name = "PhoneNumber")]
        public string PhoneNumber { get; set; }

        // 기기 단말명
        [JsonAttrib(Name = "DeviceModelName")]
        public string DeviceModelName { get; set; }

        [JsonAttrib(Name = "PlatformInfo")]
        public PlatformInfo platformInfo;

        [JsonAttrib(Name = "GameVersion")]
        public string GameVersion { get; set; }

        [JsonAttrib(Name = "Nation")]
        public string Nation { get; set; }

        [JsonAttrib(Name = "AdvertID")]
        public string AdvertID { get; set; }
    }
}
