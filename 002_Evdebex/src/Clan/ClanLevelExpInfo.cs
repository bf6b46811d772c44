/*
 * A clan's level, experience and member cap, read from database columns 1 to 3. Level and
 * MaxMemberCount are short, and Exp is int.
 */
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Clan
{
    /// <summary>클랜 레벨/경험치 정보</summary>
    [DatabaseResult]
    public class ClanLevelExpInfo
    {
        [DatabaseColumn(1), JsonAttrib(Name = "Level")]
        public short Level { get; set; }
        
        [DatabaseColumn(2), JsonAttrib(Name = "Exp")]
        public int Exp { get; set; }

        [DatabaseColumn(3), JsonAttrib(Name = "MaxMemberCount")]
        public short MaxMemberCount { get; set; }
    }
}
