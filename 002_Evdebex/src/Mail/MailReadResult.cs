using System.Collections.Generic;
using Evdebex.Rewards;
using Evdebex.UserData;
using TelteRex.LitJson;

namespace Evdebex.Mail
{
    /// <summary>
    /// 쪽지를 읽었을 때 결과
    /// </summary>
    public class MailReadResult
    {
        /// <summary>
        /// 조회해서 변경된 SN 정보
        /// </summary>
        [JsonAttrib(Name = "MAIL_READ")]
        public MailData mail;

        /// <summary>
        /// 보상 아이템 - 보상이 없다면 Null 리턴
        /// </summary>
        [JsonAttrib(Name="MAIL_REWARD_LIST")]
        public List<GameItemReward> rewards;       

        [JsonAttrib(Name="USER_DATA")]
        public ProfileData profile;

        /// <summary>
        /// Treats both a null list and an empty list as no rewards.
        /// </summary>
        public bool hasRewards
        {
            get
            {
                return rewards != null && rewards.Count > 0;
            }
        }
    }
}
