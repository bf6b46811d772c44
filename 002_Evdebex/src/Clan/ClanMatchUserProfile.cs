/*
 * Adds two JSON-only fields to MatchUserProfile, the user's experience and clan SymbolMarkId, for
 * use in clan match profiles.
 */
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.MatchBot;
using Evdebex.UserData;

namespace Evdebex.Clan
{
    public class ClanMatchUserProfile : MatchUserProfile
    {
        ///<summary>유저 경험치</summary>
        [JsonAttrib(Name = "UserExp")]
        public long UserExp { get; set; }

        ///<summary>유저 클랜 SymbolMarkId</summary>
        [JsonAttrib(Name = "SymbolMarkId")]
        public string SymbolMarkId { get; set; }
    }
}
