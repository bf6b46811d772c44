/*
 * Loads promoter match definitions from XML, indexes them by Match_ID and by day number, and picks
 * one match for a day by weighted random choice. Build fills items and weekPromoerData together,
 * and fails the whole build on a duplicate id or a day list it cannot parse. OpenPromoterMatch
 * reads weekPromoerData, so Build must run before it. PromoterMatchInfo carries match state, ids,
 * play counts and deadlines, mapped to both database columns and JSON names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.PromoterMatch
{
    public class PromoterMatchData
    {
        [XmlAttribute("Match_ID")]
        public int Match_ID { get; set; }
        [XmlAttribute("Match_Type")]
        public int Match_Type { get; set; }
        [XmlAttribute("Match_Kind")]
        public string Match_Kind { get; set; }
        [XmlAttribute("Match_Name")]
        public string Match_Name { get; set; }
        /// <summary>
        /// Comma-separated day numbers; Build parses each one with int.Parse and files the match
        /// under every non-negative day.
        /// </summary>
        [XmlAttribute("Match_Day")]
        public string Match_Day { get; set; }
        /// <summary>
        /// Weight used by OpenPromoterMatch when choosing among one day's matches.
        /// </summary>
        [XmlAttribute("Match_Rate")]
        public int Match_Rate { get; set; }
        [XmlAttribute("ReadyMatch_Count")]
        public int ReadyMatch_Count { get; set; }
        [XmlAttribute("Match_Desc1")]
        public string Match_Desc1 { get; set; }
        [XmlAttribute("EntryTerms_Type")]
        public int EntryTerms_Type { get; set; }
        [XmlAttribute("EntryTerms_Value")]
        public int EntryTerms_Value { get; set; }
        [XmlAttribute("PassFee_Kind")]
        public string PassFee_Kind { get; set; }
        [XmlAttribute("PassFee_Value")]
        public int PassFee_Value { get; set; }
        [XmlAttribute("Reward_PackageID")]
        public int Reward_PackageID { get; set; }
        [XmlAttribute("Match_TimeLimit")]
        public int Match_TimeLimit { get; set; }
        [XmlAttribute("OpponentTrophy_Adjust")]
        public int OpponentTrophy_Adjust { get; set; }
        [XmlAttribute("PosterBG_Image")]
        public string PosterBG_Image { get; set; }
        [XmlAttribute("Rematch_WaitingTime")]
        public int Rematch_WaitingTime { get; set; }
        /// <summary>
        /// The XML attribute is PoseClip_PC while the property is PosClip_PC; XmlSerializer matches
        /// on the attribute name.
        /// </summary>
        [XmlAttribute("PoseClip_PC")]
        public string PosClip_PC { get; set; }
        [XmlAttribute("PoseClip_NPC")]
        public string PoseClip_NPC { get; set; }
        [XmlAttribute("VipIcon")]
        public string VipIcon { get; set; }
    }

    /// <summary>
    /// 프로모터 매치
    /// </summary>
    [DatabaseResult]
    public class PromoterMatchInfo
    {
        [DatabaseColumn(1), JsonAttrib(Name = "State")]
        public MatchState State;
        [DatabaseColumn(2), JsonAttrib(Name = "MatchId")]
        public int MatchId;
        [DatabaseColumn(3), JsonAttrib(Name = "MatchPlayCount")]
        public int MatchPlayCount;
        [DatabaseColumn(4), JsonAttrib(Name = "MatchPlayTotalCount")]
        public int MatchPlayTotalCount;
        [DatabaseColumn(5), JsonAttrib(Name = "EnemyMemberIdx")]
        public long EnemyMemberIdx;
        [DatabaseColumn(6), JsonAttrib(Name = "MatchLimitTime")]
        public System.DateTime MatchLimitTime;
        [DatabaseColumn(7), JsonAttrib(Name = "RematchWaitTime")]
        public System.DateTime RematchWaitTime;
        [DatabaseColumn(8), JsonAttrib(Name = "reward_id")]
        public int reward_id;

        /// <summary>
        /// 매치 예약이 됬는지 확인
        /// </summary>
        public bool MatchScheduled
        {
            get
            {
                return MatchPlayTotalCount > 0;
            }
        }
    }

    public class CostumeOptionElem
	{
		public int ID { get; set; }
		public int Rate { get; set; }
	}

    public class PromoterMatchTable : BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>
	{
        /// <summary>
        /// Maps a day number to the Match_IDs listed for that day, in XML order. It is null until
        /// Build runs, and each Build replaces it with a new dictionary.
        /// </summary>
        public Dictionary<int, List<int>> weekPromoerData { get; private set; }

        #region override
        protected override bool Build(ref string message, PromoterMatchContainer container, bool checkValidity)
        {
            weekPromoerData = new Dictionary<int, List<int>>();

            foreach (PromoterMatchData item in container.items)
            {
                // A repeated Match_ID stops the build with a failure message, and the items added
                // before it stay in place.
                if (items.ContainsKey(item.Match_ID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Vipiv:{0} is Duplicate!]\n", item.Match_ID);
                    return false;
                }

                // A null Match_Day, or any entry that int.Parse rejects such as the empty piece
                // after a trailing comma, lands in the catch and fails the build. The item has
                // already been added to items by then. Surrounding spaces are accepted, so "1, 3"
                // parses.
                try
                {
                    items.Add(item.Match_ID, item);

                    var dayArray = item.Match_Day.Split(',');

                    foreach (var dayString in dayArray)
                    {
                       var day = int.Parse(dayString);

                        // Negative days are skipped, so a Match_Day of "-1" keeps the match in
                        // items without offering it on any day.
                        if (day < 0)
                            continue;

                        if (!weekPromoerData.ContainsKey(day))
                            weekPromoerData.Add(day, new List<int>());

                        weekPromoerData[day].Add(item.Match_ID);
                    }
                }
                catch (System.Exception ex)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", ex);
                    return false;
                }
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);

            return true;
        }
        #endregion

        /// <summary>
        /// When todays PromoterMatch begins, this function gets called first.
        /// </summary>
        /// <param name="weekidx"></param>
        /// <returns>It returns promoterMatchData.Match_ID randomly by weekdata's Match_Rate, or -1.</returns>
        public int OpenPromoterMatch(int weekidx)
        {
            // Returns -1 when the day has no list. weekPromoerData is only set by Build, so
            // calling this before Build fails.
            List<int> weekDataId;
            if (!weekPromoerData.TryGetValue(weekidx, out weekDataId) || weekDataId == null)
                return -1;

            int totalrate = 0;
            if (weekDataId != null)
            {
                foreach (var item in weekDataId)
                {
                    // A listed id that is missing from items makes the whole call return -1
                    // instead of being skipped.
                    if (!items.ContainsKey(item))
                        return -1;

                    totalrate += items[item].Match_Rate;
                }
            }

            // With a total rate below 100, the roll still covers 0..98, so the part of the range
            // past the total falls through to -1. Example: rates 30 and 40 give a 70 total, and
            // rolls 70..98 pick nothing. Next's upper bound is exclusive, so the roll never
            // reaches 99; otherwise it covers 0..totalrate - 1.
            int randNum = 0;
            if (totalrate < 100)
                randNum = GameItem.GameItemRandomChoice.randomSeed.Next(0, 99);
            else
                randNum = GameItem.GameItemRandomChoice.randomSeed.Next(0, totalrate);

            // Walks cumulative ranges in list order. With rates 30 and 40, a roll of 45 fails the
            // first check, drops to 15 and picks the second match.
            foreach (var item in weekDataId)
            {
                if (randNum < items[item].Match_Rate)
                {
                    return item;
                }
                randNum -= items[item].Match_Rate;
            }

            // Reached only when the roll lands past every range, which can happen only in the
            // below-100 case.
            return -1;
        }

        /// <summary>
        /// Returns null when the id is unknown.
        /// </summary>
        public PromoterMatchData GetPromoterMatchData(int matchid)
        {
            PromoterMatchData data = null;
            if (items != null)
                items.TryGetValue(matchid, out data);
            return data;
        }

        /// <summary>
        /// Clears both maps in place and keeps the dictionary object, so OpenPromoterMatch returns
        /// -1 after Release rather than throwing.
        /// </summary>
        public override void Release()
        {
            items.Clear();

            if (weekPromoerData != null && weekPromoerData.Count > 0)
                weekPromoerData.Clear();
        }
    }
}
