/*
 * Reports a clan's matching state for a mode as JSON only. None of its fields have database column
 * mappings.
 */
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.Clan;

namespace Evdebex.Clan
{
    public class ClanMatchingStateInfo
    {
        [JsonAttrib(Name = "CLAN_IDX")]
        public long ClanIdx { get; set; }

        [JsonAttrib(Name = "MODE")]
        public byte Mode { get; set; }

        /// <summary>매칭 상태</summary>
        [JsonAttrib(Name = "MATCHING_STATE")]
        public MatchingState MatchingState { get; set; }
    }
}
