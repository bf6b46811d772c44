/*
 * JSON payload naming a channelling operation, a platform type, a platform id and token, and
 * optional Game Center data.
 */
namespace Evdebex.GameAuth
{
    using TelteRex.LitJson;

    /// <summary>
    /// Marked obsolete with a note pointing to PlatformInfo, so the compiler warns wherever this
    /// type is used.
    /// </summary>
    [System.Obsolete("PlatformInfo 로 정리중")]
    public class ChannellingInfo
    {
        [JsonAttrib(Name = "Opertion")]
        public ChannellingOpertion Opertion { get; set; }

        [JsonAttrib(Name = "PlatformType")]
        public PlatformType PlatformType { get; set; }

        [JsonAttrib(Name = "PlatformId")]
        public string PlatformId { get; set; }

        [JsonAttrib(Name = "PlatformToken")]
        public string PlatformToken { get; set; }

        [JsonAttrib(Name = "GameCenter")]
        public GameCenterAuth gamecenter;

        /// <summary>
        /// The defaults describe a guest with no operation and an empty id and token. gamecenter is
        /// left null.
        /// </summary>
        public ChannellingInfo()
        {
            this.Opertion = ChannellingOpertion.NONE;
            this.PlatformType = PlatformType.GUEST;
            this.PlatformId = string.Empty;
            this.PlatformToken = string.Empty;
        }
    }
}
