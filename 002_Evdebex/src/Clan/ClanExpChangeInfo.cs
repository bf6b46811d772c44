/*
 * Outcome of a clan experience change, read as five ordered database columns: whether a level-up
 * happened, the new level, the experience gained, the clan's new accrued total and the member's
 * new private total.
 */
using Evdebex.Database;
using TelteRex.LitJson;


namespace Evdebex.Clan
{
    /// <summary>유저 클랜 경험치 정보 정보</summary>
    [DatabaseResult]
    public class ClanExpChangeInfo
    {
        /// <summary>레벨 업 여부</summary>
        [DatabaseColumn(1), JsonAttrib(Name = "IsLevelUp")]
        public bool IsLevelUp { get; set; }
        
        [DatabaseColumn(2), JsonAttrib(Name = "NewLevel")]
        public short NewLevel { get; set; }

        [DatabaseColumn(3), JsonAttrib(Name = "AcquireExp")]
        public int AcquireExp { get; set; }

        [DatabaseColumn(4), JsonAttrib(Name = "NewClanAccrueExp")]
        public int NewClanAccrueExp { get; set; }

        [DatabaseColumn(5), JsonAttrib(Name = "NewMemberPrivateExp")]
        public int NewMemberPrivateExp { get; set; }
    }
}
