using System.Collections.Generic;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Rewards;
using Evdebex.Xml;

namespace Evdebex.Clan
{
    /// <summary>
    /// One row per team level and attendee count, read from XML.
    /// </summary>
    public class ClanAttendReward
    {
        /// <summary>
        /// 출석 레벨(클랜 레벨)
        /// </summary>
        [XmlAttribute("ClanLevel")]
        public int ClanLevel { get; set; }

        /// <summary>
        /// 출석 인원 수
        /// </summary>
        [XmlAttribute("Person")]
        public int Person { get; set; }

        /// <summary>
        /// 보상 종류
        /// </summary>
        [XmlAttribute("RewardType")]
        public string RewardType { get;  set; }

        /// <summary>
        /// 보상 아이템 ID
        /// </summary>
        [XmlAttribute("RewardID")]
        public int RewardID { get;  set; }

        /// <summary>
        /// 보상 아이템 갯수
        /// </summary>
        [XmlAttribute("RewardValue")]
        public int RewardValue { get; set; }

        /// <summary>
        /// RewardItem 형식으로 변환
        /// </summary>
        public RewardItem ToRewardItem()
        {
            // Builds the reward from the three reward attributes; ClanLevel and Person are not
            // carried over.
            return new RewardItem(this.RewardType, this.RewardID, this.RewardValue);
        }
    }

    [XmlRoot("ClanAttendRewardTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class ClanAttendRewardContainer
    {
        [XmlArray("AttendRewardList")]
        [XmlArrayItem("Data", typeof(ClanAttendReward))]
        public List<ClanAttendReward> RewardList;
    }
}
