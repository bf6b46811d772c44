namespace Evdebex.GameAuth
{
    using TelteRex.LitJson;

    /// <summary>
    /// The platform account a player logs in with, sent in LoginParam.
    /// </summary>
    public class PlatformInfo
    {
        [JsonAttrib(Name = "PlatformType")]
        public PlatformType PlatformType { get; set; }

        [JsonAttrib(Name = "PlatformId")]
        public string PlatformId { get; set; }

        [JsonAttrib(Name = "PlatformToken")]
        public string PlatformToken { get; set; }

        [JsonAttrib(Name = "ProfileImgUrl")]
        public string ProfileImgUrl { get; set; }

        [JsonAttrib(Name = "GameCenter")]
        public GameCenterAuth gamecenter;

        /// <summary>
        /// An account is known once it has an id.
        /// </summary>
        public bool isValid
        {
            get { return !string.IsNullOrEmpty(PlatformId); }
        }
    }
}
