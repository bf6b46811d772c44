/*
 * Describes the clan league table read from XML: a ClanLeagueContainer holds a list of division
 * grades, each with its starting score, and a list of reward rows, each with up to three typed
 * rewards for a division, cycle and range. ClanLeagueReward turns its three flat reward slots into
 * RewardItem objects when they are first read. ClanLeagueRewardData gathers reward rows into one
 * list tagged with a range.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Rewards;
using Evdebex.Xml;
using ServerApiType = Evdebex.Xml.UsingFlags;

namespace Evdebex.Clan
{
    [XmlRoot("ClanLeagueTable")]
    [XmlOption(ServerApiType.Client | ServerApiType.Server)]
    public class ClanLeagueContainer
    {
        /// <summary>
        /// Each "Data" child under ClanLeagueCreate becomes one ClanLeagueGrade; the field has no
        /// initializer, so it stays null until something fills it.
        /// </summary>
        [XmlArray("ClanLeagueCreate")]
        [XmlArrayItem("Data", typeof (ClanLeagueGrade))]
        public List<ClanLeagueGrade> DivisionGrade;

        [XmlArray("ClanLeagueReward")]
        [XmlArrayItem("Data", typeof (ClanLeagueReward))]
        public List<ClanLeagueReward> DivisionReward;
    }


    public class ClanLeagueGrade
    {
        [XmlAttribute("DivisionGrade")]
        public int DivisionGrade { get; set; }

        [XmlAttribute("StartScore")]
        public int StartScore { get; set; }
    }

    public class ClanLeagueReward
    {
        [XmlAttribute("RewardCycle")]
        public int RewardCycle { get; set; }

        [XmlAttribute("DivisionGrade")]
        public int DivisionGrade { get; set; }

        [XmlAttribute("RewardRange")]
        public int RewardRange { get; set; }

        [XmlAttribute("InnerRange")]
        public int InnerRange { get; set; }

        [XmlAttribute("Reward_Type_1st")]
        public string RewardType_1 { get; set; }

        [XmlAttribute("Reward_ID_1st")]
        public int RewardID_1 { get; set; }

        [XmlAttribute("Reward_Count_1st")]
        public int RewardValue_1 { get; set; }

        [XmlAttribute("Reward_Type_2nd")]
        public string RewardType_2 { get; set; }

        [XmlAttribute("Reward_ID_2nd")]
        public int RewardID_2 { get; set; }

        [XmlAttribute("Reward_Count_2nd")]
        public int RewardValue_2 { get; set; }

        [XmlAttribute("Reward_Type_3rd")]
        public string RewardType_3 { get; set; }

        [XmlAttribute("Reward_ID_3rd")]
        public int RewardID_3 { get; set; }

        [XmlAttribute("Reward_Count_3rd")]
        public int RewardValue_3 { get; set; }

        [XmlIgnore]
        private List<RewardItem> _reward;
        [XmlIgnore]
        public List<RewardItem> REWARDS
        {
            get
            {
                // The list is rebuilt whenever it is null or empty, so a row whose three types are
                // all "N" builds an empty list again on every read, and a caller that clears the
                // returned list causes a rebuild.
                if (_reward == null || _reward.Count == 0)
                {
                    _reward = new List<RewardItem>();
                    // A slot is skipped only when its type equals "N" exactly; any other value,
                    // null included, adds a RewardItem, e.g. types "A", "N", "B" give two items in
                    // slot order.
                    if (RewardType_1 != "N")
                        _reward.Add(new RewardItem(RewardType_1, RewardID_1, RewardValue_1));
                    if (RewardType_2 != "N")
                        _reward.Add(new RewardItem(RewardType_2, RewardID_2, RewardValue_2));
                    if (RewardType_3 != "N")
                        _reward.Add(new RewardItem(RewardType_3, RewardID_3, RewardValue_3));
                }
                return _reward;
            }
        }

        public override string ToString()
        {
            return string.Format("RewardCycle : {0}, DivisionGrade : {1}, RewardRange : {2}", RewardCycle, DivisionGrade,
                RewardRange);
        }
    }

    public class ClanLeagueRewardData
    {
        public int RewardRange { get; set; }
        public List<ClanLeagueReward> RewardList { get; set; }

        public ClanLeagueRewardData()
        {
            RewardRange = 0;
            RewardList = new List<ClanLeagueReward>();
        }

        /// <summary>
        /// The list is created before Add because Add appends to it; RewardRange then comes from
        /// the given row.
        /// </summary>
        public ClanLeagueRewardData(ClanLeagueReward other)
        {
            RewardList = new List<ClanLeagueReward>();
            Add(other);
        }

        /// <summary>
        /// Each call overwrites RewardRange with the added row's range, so after adding rows with
        /// ranges 3 and 5 the group reports 5; a null row throws before anything is appended.
        /// </summary>
        public void Add(ClanLeagueReward other)
        {
            RewardRange = other.RewardRange;
            RewardList.Add(other);
        }
    }
}
