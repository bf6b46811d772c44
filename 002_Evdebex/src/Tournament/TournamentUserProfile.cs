/*
 * Player profile that TournamentMatchInfo uses for each side, implementing IProfileBase,
 * IProfileLeague and IProfileSocial through plain auto-properties. Two JSON keys differ from their
 * property names: IntroMessage maps to Message and ProfileImageUrl to ImageUrl.
 */
using System;
using TelteRex.LitJson;
using Evdebex.UserData;

namespace Evdebex.Tournament
{
    public class TournamentUserProfile : IProfileBase, IProfileLeague, IProfileSocial
    {
        [JsonAttrib(Name = "MemberIdx")]
        public long MemberIdx { get; set; }
        [JsonAttrib(Name = "UserName")]
        public string UserName { get; set; }
        [JsonAttrib(Name = "Level")]
        public Int16 Level { get; set; }
        [JsonAttrib(Name = "Country")]
        public string Country { get; set; }
        [JsonAttrib(Name = "Score")]
        public Int64 Score { get; set; }
        [JsonAttrib(Name = "Message")]
        public string IntroMessage { get; set; }
        [JsonAttrib(Name = "ImageUrl")]
        public string ProfileImageUrl { get; set; }
    }
}
