/*
 * A database row with public fields for a target member index and a send date, bound to columns 1
 * and 2 and written to JSON under upper-case keys.
 */
using System;
using Evdebex.Database;

namespace Evdebex.Clan
{
    [DatabaseResult]
    public class ClanSendSpiritGold
    {
        /// <summary>
        /// 보낸 유저 index
        /// </summary>
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "TARGET_MEMBER_IDX")]
        public long targetMemberIdx;

        /// <summary>
        /// 보낸 날짜
        /// </summary>
        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "SEND_DATE")]
        public DateTime sendDate;
    }
}
