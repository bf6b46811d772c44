/*
 * A database row for one clan's attendance record: the attendance date, the reward expiry date,
 * whether the reward was received, how many members attended, and the clan level.
 */
using System;
using Evdebex.Database;

namespace Evdebex.Clan
{
    /// <summary>
    /// 부족출석데이터 
    /// </summary>
    [DatabaseResult]
    public class ClanStampInfo
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }  

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "AttendDate")]
        public DateTime AttendDate { get; set; }

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "RewardExpireDate")]
        public DateTime RewardExpireDate { get; set; }

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "IsRecvReward")]
        public bool IsRecvReward { get; set; }

        /// <summary>
        /// These values are short here. The reward lookups in ClanAttendRewardTable take int counts
        /// and levels, so passing these values widens them without loss.
        /// </summary>
        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "AttendMemberCount")]
        public short AttendMemberCount { get; set; }

        [DatabaseColumn(6)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanLevel")]
        public short ClanLevel { get; set; }
    }
}
