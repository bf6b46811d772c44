/*
 * Outcome of a member leaving a clan, read from four ordered database columns. These are the clan
 * indexes involved, a flag for whether the clan was deleted, and the time of leaving.
 */
using Evdebex.Database;
using TelteRex.LitJson;
using System;

namespace Evdebex.Clan
{
    /// <summary>유저 클랜 탈퇴 알림</summary>
    [DatabaseResult]
    public class ClanLeaveResult
    {
        [DatabaseColumn(1), JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }

        [DatabaseColumn(2), JsonAttrib(Name = "LeaveClanIdx")]
        public long LeaveClanIdx { get; set; }

        [DatabaseColumn(3), JsonAttrib(Name = "DeleteClan")]
        public bool DeleteClan { get; set; }

        [DatabaseColumn(4), JsonAttrib(Name = "LeaveClanDate")]
        public DateTime LeaveClanDate { get; set; }
    }
}
