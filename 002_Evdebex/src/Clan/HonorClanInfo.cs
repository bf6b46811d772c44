using System;
using Evdebex.Database;

namespace Evdebex.Clan
{
    /// <summary>
    /// 명예 클랜 정보.
    /// </summary>
    [DatabaseResult]
    public class HonorClanInfo : ClanInfo
    {
        /// <summary>
        /// 등록 일시.
        /// </summary>
        [DatabaseColumn(101)]
        [TelteRex.LitJson.JsonAttrib(Name = "SubmitDate")]
        public DateTime SubmitDate
        {
            // Column 101 keeps this mapping apart from the columns inherited from ClanInfo.
            set;
            get;
        }
    }
}
