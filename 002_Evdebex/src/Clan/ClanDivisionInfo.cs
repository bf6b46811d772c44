/*
 * One clan's division standing for a week. Its four properties carry DatabaseColumn ordinals 1 to
 * 4 in order, and JSON names that match the property names.
 */
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Clan
{
    /// <summary>클랜 디비전 정보</summary>
    [DatabaseResult]
    public class ClanDivisionInfo
    {
        [DatabaseColumn(1), JsonAttrib(Name = "WeekIdx")]
        public short WeekIdx { get; set; }

        [DatabaseColumn(2), JsonAttrib(Name = "Division")]
        public int Division { get; set; }

        [DatabaseColumn(3), JsonAttrib(Name = "DivisionIdx")]
        public short DivisionIdx { get; set; }

        [DatabaseColumn(4), JsonAttrib(Name = "Score")]
        public long Score { get; set; }
    }
}
