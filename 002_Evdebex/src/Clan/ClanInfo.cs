/*
 * Holds clan records read from database rows and sent as JSON, plus a reward table built from XML.
 * The JSON key of each value is set by its JsonAttrib. ClanInfo and ClanMemberInfo can zero their
 * donation points once the current ClanDonation schedule has started after their last donation.
 * ClanRewardTable.Build copies the container's four lists into its own collections, and its
 * getters answer daily, donation-level and season reward questions from them. Build only adds to
 * those collections, so calling Release before a new Build keeps entries from doubling.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Database;
using Evdebex.Xml;
using Evdebex;

namespace Evdebex.Clan
{
    //clanInfo(공용 proc)
    [DatabaseResult]
    public class ClanInfo
    {
        /// <summary>
        /// Properties from here through LastDonationTime carry column numbers 1 to 16. The four
        /// properties after them have only a JSON name.
        /// </summary>
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "MasterMemberIdx")]
        public long MasterMemberIdx { get; set; }

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "Name")]
        public string Name { get; set; }

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "Notice")]
        public string Notice { get; set; }

        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "Level")]
        public short Level { get; set; }

        [DatabaseColumn(6)]
        [TelteRex.LitJson.JsonAttrib(Name = "SymbolMarkId")]
        public string SymbolMarkId { get; set; }

        [DatabaseColumn(7)]
        [TelteRex.LitJson.JsonAttrib(Name = "MemberCount")]
        public short MemberCount { get; set; }

        [DatabaseColumn(8)]
        [TelteRex.LitJson.JsonAttrib(Name = "AutoJoin")]
        public bool AutoJoin { get; set; }

        [DatabaseColumn(9)]
        [TelteRex.LitJson.JsonAttrib(Name = "ShowClanRecommend")]
        public bool ShowClanRecommend { get; set; }

        [DatabaseColumn(10)]
        [TelteRex.LitJson.JsonAttrib(Name = "ShowClanSearch")]
        public bool ShowClanSearch { get; set; }

        [DatabaseColumn(11)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanPoint")]
        public long ClanPoint { get; set; }

        [DatabaseColumn(12)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanRank")]
        public long ClanRank { get; set; }

        /// <summary>
        /// The JSON key repeats this spelling exactly. Renaming the property alone would not change
        /// the key clients receive, because the attribute sets the key.
        /// </summary>
        [DatabaseColumn(13)]
        [TelteRex.LitJson.JsonAttrib(Name = "MasterMembmerName")]
        public string MasterMembmerName { get; set; }

        [DatabaseColumn(14)]
        [TelteRex.LitJson.JsonAttrib(Name = "JoinCondition")]
        public Int32 JoinCondition { get; set; }

        /// <summary>
        /// RefreshDonationPoint sets this to 0 on the object only. Nothing in this class writes the
        /// reset back to the database.
        /// </summary>
        [DatabaseColumn(15)]
        [TelteRex.LitJson.JsonAttrib(Name = "DonationPoint")]
        public long DonationPoint { get; set; }

        /// <summary>
        /// RefreshDonationPoint compares this with the start of the current ClanDonation schedule.
        /// An earlier value means DonationPoint belongs to a period that has already ended.
        /// </summary>
        [DatabaseColumn(16)]
        [TelteRex.LitJson.JsonAttrib(Name = "LastDonationTime")]
        public DateTime LastDonationTime { get; set; }

        /// <summary>The clan's war in progress (0 without one), its greeting, its war funds and experience.</summary>
        [TelteRex.LitJson.JsonAttrib(Name = "WarIdx")]
        public long WarIdx { get; set; }
        [TelteRex.LitJson.JsonAttrib(Name = "Introduction")]
        public string Introduction { get; set; }
        [TelteRex.LitJson.JsonAttrib(Name = "ShareCash")]
        public long ShareCash { get; set; }
        [TelteRex.LitJson.JsonAttrib(Name = "AccrueExp")]
        public int AccrueExp { get; set; }

        /// <summary>
        /// Asks GameCustomTable for the start of the ClanDonation schedule at DateTime.UtcNow and
        /// clears DonationPoint when the last donation came before that start. If no start is
        /// found, nothing changes. For example, with a start at 09:00, a donation at 08:00 resets
        /// the points and one at 10:00 keeps them. DateTime comparison ignores Kind, so
        /// LastDonationTime is only comparable if it was stored as UTC.
        /// </summary>
        public void RefreshDonationPoint()
        {
            DateTime result;
            // The out value is only meaningful when the call returns true, so it is read only
            // inside this branch.
            if (Evdebex.GameCustomData.GameCustomTable.Instance.GetScheduleStartTime(DateTime.UtcNow, Scheduler.eScheduleType.ClanDonation, out result) == true)
            {
                // The comparison is strict, so a donation made exactly at the start time counts
                // toward the current period.
                if (LastDonationTime < result)
                {
                    DonationPoint = 0;
                }
            }
        }
    }

    [DatabaseResult]
    public class ClanMemberInfo
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "MemberIdx")]
        public long MemberIdx { get; set; }

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "Name")]
        public string Name { get; set; }

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "ThumbnailUrl")]
        public string ThumbnailUrl { get; set; }

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "Country")]
        public string Country { get; set; }

        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "Position")]
        public short Position { get; set; }

        /// <summary>
        /// The column numbers jump from 5 to 7, and this property has no column. Its value comes
        /// from CalcTierData instead.
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TIER_DATA")]
        public int TIER_DATA { get; set; }

        /// <summary>
        /// CalcTierData casts this to int, so a score outside the int range does not reach the tier
        /// lookup intact.
        /// </summary>
        [DatabaseColumn(7)]
        [TelteRex.LitJson.JsonAttrib(Name = "SCORE")]
        public long SCORE { get; set; }

        [DatabaseColumn(8)]
        [TelteRex.LitJson.JsonAttrib(Name = "CONTRIBUTION_POINT")]
        public int CONTRIBUTION_POINT { get; set; }

        [DatabaseColumn(9)]
        [TelteRex.LitJson.JsonAttrib(Name = "DONATION_POINT")]
        public int DONATION_POINT { get; set; }

        [DatabaseColumn(10)]
        [TelteRex.LitJson.JsonAttrib(Name = "Introduction")]
        public string Introduction { get; set; }

        [DatabaseColumn(11)]
        [TelteRex.LitJson.JsonAttrib(Name = "LastPlayTime")]
        public DateTime LastPlayTime { get; set; }

        [DatabaseColumn(12)]
        [TelteRex.LitJson.JsonAttrib(Name = "LastDonationTime")]
        public DateTime LastDonationTime { get; set; }

        /// <summary>When this member was last sent spirit gold.</summary>
        [TelteRex.LitJson.JsonAttrib(Name = "SpiritGoldSendDate")]
        public DateTime SpiritGoldSendDate { get; set; }

        /// <summary>
        /// Follows the same rule as ClanInfo.RefreshDonationPoint but clears this member's
        /// DONATION_POINT. Clan totals and member totals reset separately, each by its own
        /// LastDonationTime.
        /// </summary>
        public void RefreshDonationPoint()
        {
            DateTime resultStartTime;
            if (Evdebex.GameCustomData.GameCustomTable.Instance.GetScheduleStartTime(DateTime.UtcNow, Scheduler.eScheduleType.ClanDonation, out resultStartTime) == true)
            {
                if (LastDonationTime < resultStartTime)
                {
                    DONATION_POINT = 0;
                }
            }
        }

        /// <summary>
        /// TIER_DATA is not loaded from a column. Call this after SCORE is set, otherwise TIER_DATA
        /// keeps its previous value or 0.
        /// </summary>
        public void CalcTierData()
        {
            TIER_DATA = MatchRound.TierTable.Instance.GetMyTier((int)SCORE);
        }
    }

    [DatabaseResult]
    public class ClanRankInfo
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanRank")]
        public long ClanRank { get; set; }

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanPoint")]
        public long ClanPoint { get; set; }
    }

    [DatabaseResult]
    public class ClanRankingItem
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "Score")]
        public long Score { get; set; }

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "Division")]
        public int Division { get; set; }

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "MasterMemberIdx")]
        public long MasterMemberIdx { get; set; }

        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "Name")]
        public string Name { get; set; }

        [DatabaseColumn(6)]
        [TelteRex.LitJson.JsonAttrib(Name = "SymbolMarkId")]
        public string SymbolMarkId { get; set; }

        [DatabaseColumn(7)]
        [TelteRex.LitJson.JsonAttrib(Name = "Introduction")]
        public string Introduction { get; set; }

        [DatabaseColumn(8)]
        [TelteRex.LitJson.JsonAttrib(Name = "Level")]
        public short Level { get; set; }

        [DatabaseColumn(9)]
        [TelteRex.LitJson.JsonAttrib(Name = "MemberCount")]
        public short MemberCount { get; set; }

        [DatabaseColumn(10)]
        [TelteRex.LitJson.JsonAttrib(Name = "SubmitDate")]
        public DateTime SubmitDate { get; set; }

        [DatabaseColumn(11)]
        [TelteRex.LitJson.JsonAttrib(Name = "WinCount")]
        public int WinCount { get; set; }

        [DatabaseColumn(12)]
        [TelteRex.LitJson.JsonAttrib(Name = "LoseCount")]
        public int LoseCount { get; set; }

        [DatabaseColumn(13)]
        [TelteRex.LitJson.JsonAttrib(Name = "DrawCount")]
        public int DrawCount { get; set; }
    }

    /// <summary>
    /// These members have no column numbers, and their JSON keys use underscored names.
    /// ClanSkillList starts null, because nothing here creates the list.
    /// </summary>
    public class ClanRefreshInfo
    {
        [TelteRex.LitJson.JsonAttrib(Name = "War_Idx")]
        public long WarIdx;

        [TelteRex.LitJson.JsonAttrib(Name = "Matching_State")]
        public MatchingState MatchingState { get; set; }

        [TelteRex.LitJson.JsonAttrib(Name = "Mode")]
        public byte Mode;

        [TelteRex.LitJson.JsonAttrib(Name = "Clan_Idx")]
        public long ClanIdx;

        [TelteRex.LitJson.JsonAttrib(Name = "Clan_Level")]
        public short ClanLevel;

        [TelteRex.LitJson.JsonAttrib(Name = "Clan_Exp")]
        public int ClanExp;

        [TelteRex.LitJson.JsonAttrib(Name = "Attend_Member_Count")]
        public short AttendMemberCount;

        [TelteRex.LitJson.JsonAttrib(Name = "Clan_Skill_List")]
        public System.Collections.Generic.List<ClanSkillItem> ClanSkillList;

        [TelteRex.LitJson.JsonAttrib(Name = "Regist_Date")]
        public DateTime RegistDate;
    }

    /// <summary>
    /// Carries the same set of values for each side of a war, with fields ending in 1 for one clan
    /// and 2 for the other. The class has no database or JSON attributes.
    /// </summary>
    public class ClanWarInfoData
    {
        public byte WarMode { get; set; }
        public long ClanIdx1 { get; set; }
        public int ClanDivision1 { get; set; }
        public int ClanDivisionRank1 { get; set; }
        public long ClanIdx2 { get; set; }
        public int ClanDivision2 { get; set; }
        public int ClanDivisionRank2 { get; set; }
        public DateTime MatchingDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}

namespace Evdebex.Clan
{
    /// <summary>
    /// Build reads all four lists without a null check, so each array element must be present once
    /// the XML is loaded.
    /// </summary>
    [XmlRoot("ClanRewardTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class ClanRewardContainer
    {
        [XmlArray("DailyClanReward")]
        [XmlArrayItem("Data")]
        public List<DailyClanRewardData> dailyClanReward { get; set; }

        [XmlArray("DonationLevel")]
        [XmlArrayItem("Data")]
        public List<DonationLevelData> donationLevel { get; set; }

        [XmlArray("DonationLevelReward")]
        [XmlArrayItem("Data")]
        public List<DonationLevelRewardData> donationLevelReward { get; set; }

        [XmlArray("SeasonCycleReward")]
        [XmlArrayItem("Data")]
        public List<SeasonCycleRewardData> seasonCycleReward { get; set; }
    }

    [DatabaseResult]
    public class ClanRewardInfo
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "HasDailyReward")]
        public bool HasDailyReward { get; set; }

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "HasDonationReward")]
        public bool HasDonationReward { get; set; }

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "HasSeasonReward")]
        public bool HasSeasonReward { get; set; }

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "SeasonRank")]
        public int SeasonRank { get; set; }

        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "SeasonId")]
        public int SeasonId { get; set; }

        [DatabaseColumn(6)]
        [TelteRex.LitJson.JsonAttrib(Name = "LastDonationPoint")]
        public long LastDonationPoint { get; set; }
    }

    /// <summary>
    /// Daily rewards are looked up by league, donation levels are walked as cumulative steps, and
    /// season rewards are matched by cycle and rank band.
    /// </summary>
    public class ClanRewardTable : BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
    {
        /// <summary>
        /// The SortedList keeps leagues in ascending order. DailyRewardKeys mirrors that order so
        /// GetDailyClanReward can run a binary search on it.
        /// </summary>
        SortedList<int, DailyClanRewardData> DailyRewards = new SortedList<int, DailyClanRewardData>();
        List<int> DailyRewardKeys = new List<int>();
        List<DonationLevelData> DonationLevel = new List<DonationLevelData>();
        List<DonationLevelRewardData> DonationLevelReward = new List<DonationLevelRewardData>();
        public List<SeasonCycleRewardData> SeasonCycleReward = new List<SeasonCycleRewardData>();

        /// <summary>
        /// Holds the largest SeasonCycle value found by Build. The season getters take ids modulo
        /// this value, so with no season rows it stays 0 and those getters throw
        /// DivideByZeroException.
        /// </summary>
        public int MaxSeasonCycle = 0;

        /// <summary>
        /// Validation looks only for duplicate leagues among the daily rewards. It gathers every
        /// conflict before failing, so a single run reports all of them. With checkValidity false,
        /// duplicates are allowed and the last row for a league replaces earlier ones.
        /// </summary>
        protected override bool Build(ref string message, ClanRewardContainer container, bool checkValidity)
        {
            if (checkValidity == true)
            {
                // The string starts as null. Appending to null works like appending to an empty
                // string, and IsNullOrEmpty covers both cases.
                string invalid = null;
                HashSet<int> hashLeague = new HashSet<int>();
                foreach (DailyClanRewardData item in container.dailyClanReward)
                {
                    if (hashLeague.Contains(item.League) == true)
                        invalid += string.Format(" * Conflict : League = {0}\n", item.League);
                    else
                        hashLeague.Add(item.League);
                }
                if (string.IsNullOrEmpty(invalid) == false)
                {
                    // The message is appended to, not replaced, so one string can gather the
                    // results of several table builds.
                    message += string.Format("Build Failed : {0}\n", base.XmlFileName);
                    message += invalid;
                    return false;
                }
            }

            foreach (DailyClanRewardData item in container.dailyClanReward)
                DailyRewards[item.League] = item;
            // Rebuilt after every fill so the key list matches the map's ascending order.
            DailyRewardKeys = new List<int>(DailyRewards.Keys);

            // Levels keep their file order. The donation getters treat each RequirementPoint as
            // the cost of one step in that order.
            for (int i = 0; i < container.donationLevel.Count; i++)
                DonationLevel.Add(container.donationLevel[i]);

            for (int i = 0; i < container.donationLevelReward.Count; i++)
                DonationLevelReward.Add(container.donationLevelReward[i]);

            // The reset before the scan makes the maximum depend only on this container's rows.
            MaxSeasonCycle = 0;
            for (int i = 0; i < container.seasonCycleReward.Count; i++)
            {
                SeasonCycleReward.Add(container.seasonCycleReward[i]);
                if (MaxSeasonCycle < SeasonCycleReward[i].SeasonCycle)
                    MaxSeasonCycle = SeasonCycleReward[i].SeasonCycle;
            }

            // The reported count covers only the daily rewards.
            message += string.Format("Build Success : {0}, {1} items\n", base.XmlFileName, container.dailyClanReward.Count);
            return true;
        }

        /// <summary>
        /// MaxSeasonCycle is not cleared here, because Build recomputes it.
        /// </summary>
        public override void Release()
        {
            items.Clear();
            DailyRewards.Clear();
            DailyRewardKeys.Clear();
            DonationLevel.Clear();
            DonationLevelReward.Clear();
            SeasonCycleReward.Clear();
        }

        /// <summary>
        /// Returns the PackageID of the first row in file order that matches both the donation
        /// level and the league, or 0 if none matches. Inside this method, the parameter
        /// DonationLevel hides the list field of the same name.
        /// </summary>
        public int GetDonationLevelReward(int DonationLevel, int League)
        {
            for (int i = 0; i < DonationLevelReward.Count; i++)
            {
                if (DonationLevelReward[i].DonationLV == DonationLevel && DonationLevelReward[i].League == League)
                    return DonationLevelReward[i].PackageID;
            }
            return 0;
        }

        /// <summary>
        /// Picks the entry with the largest league at or below the one requested, or the smallest
        /// league when the request is below all of them, and returns 0 when the table is empty.
        /// With keys 1, 5 and 10: 7 gives 5, 12 gives 10, 0 gives 1, and 5 gives 5.
        /// </summary>
        public int GetDailyClanReward(int League)
        {
            if (DailyRewards.Count == 0)
                return 0;
            // When the league is missing, BinarySearch returns the complement of the insertion
            // point. Flipping it gives the index of the first larger league.
            int idx = DailyRewardKeys.BinarySearch(League);
            if (idx < 0)
                idx = ~idx;
            // The insertion point can equal Count, for example for league 12 with keys 1, 5 and
            // 10, so it is clamped to the last index.
            int index = System.Math.Max(0, System.Math.Min(idx, DailyRewards.Count - 1));
            DailyClanRewardData item = DailyRewards.Values[index];
            // Steps back to the next lower league, except when no lower league exists.
            if (League < item.League && index > 0)
                item = DailyRewards.Values[index - 1];
            return item.PackageID;
        }

        /// <summary>
        /// Returns the cost of the first step. An empty level list makes the indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public long GetMinimumDonationPoint()
        {
            return DonationLevel[0].RequirementPoint;
        }

        /// <summary>
        /// Subtracts each step's cost in turn and returns the DonationLV of the last step fully
        /// paid, or 0. With costs 100, 200, 300 for levels 1, 2, 3, a total of 350 pays 100 and
        /// then 200, leaving 50, which is short of 300, so the result is 2.
        /// </summary>
        public int GetDonationLevel(long point)
        {
            int level = 0;
            for (int i = 0; i < DonationLevel.Count; i++)
            {
                if (DonationLevel[i].RequirementPoint > point)
                    break;
                level = DonationLevel[i].DonationLV;
                point -= DonationLevel[i].RequirementPoint;
            }

            return level;
        }

        /// <summary>
        /// Walks the steps the same way and returns what is still missing for the next step. With
        /// costs 100, 200, 300 and a total of 350, the result is 300 - 50 = 250.
        /// </summary>
        public long GetDonationNextLevelRemainPoint(long point)
        {
            long remainPoint = 0;
            for (int i = 0; i < DonationLevel.Count; i++)
            {
                // 1. 다음 레벨 구간을 찾는다.
                remainPoint = DonationLevel[i].RequirementPoint - point;
                if (DonationLevel[i].RequirementPoint > point)
                    break;
                point -= DonationLevel[i].RequirementPoint;
            }

            // Once every step is paid, the last gap is zero or negative; for example a total of
            // 700 leaves -100. The clamp reports such cases as 0.
            if (remainPoint < 0)
                remainPoint = 0;
            return remainPoint;
        }

        /// <summary>
        /// Sums every step cost, which is the total needed for the top level. Costs 100, 200, 300
        /// give 600.
        /// </summary>
        public long GetMaxDonationTotalPoint()
        {
            long maxTotalPoint = 0;
            for (int i = 0; i < DonationLevel.Count; i++)
            {
                maxTotalPoint += DonationLevel[i].RequirementPoint;
            }

            return maxTotalPoint;
        }

        /// <summary>
        /// Sums the first `level` step costs, counting list entries rather than DonationLV values.
        /// The count is capped at the number of entries, and a level of 0 or less gives 0. With
        /// costs 100, 200, 300, level 2 gives 300.
        /// </summary>
        public long GetMaxDonationTotalPoint(int level)
        {
            long maxTotalPoint = 0;
            int roopMax = level > DonationLevel.Count ? DonationLevel.Count : level;
            for (int i = 0; i < roopMax; i++)
            {
                maxTotalPoint += DonationLevel[i].RequirementPoint;
            }

            return maxTotalPoint;
        }

        /// <summary>
        /// Returns the first row in file order for the mapped cycle whose SeasonRank is at least
        /// the given rank, or null when no row is high enough. Rows within a cycle must be in
        /// ascending SeasonRank for the bands to work: with bands 1, 10 and 100, rank 5 gets the 10
        /// row.
        /// </summary>
        public SeasonCycleRewardData GetSeasonReward(int season_id, int rank)
        {
            // Maps the id into the range 1..MaxSeasonCycle. With a maximum of 4, season 6 becomes
            // 2 and season 4 stays 4. C# % keeps the sign, so a season id of 0 becomes 0.
            season_id = ((season_id - 1) % MaxSeasonCycle) + 1;
            for (int i = 0; i < SeasonCycleReward.Count; i++)
            {
                if (SeasonCycleReward[i].SeasonCycle == season_id &&
                    SeasonCycleReward[i].SeasonRank >= rank)
                {
                    return SeasonCycleReward[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same cycle mapping and returns every row of that cycle in file order. The list
        /// is empty when no row matches.
        /// </summary>
        public List<SeasonCycleRewardData> GetListSeasonReward(int season_id)
        {
            List<SeasonCycleRewardData> ret = new List<SeasonCycleRewardData>();
            season_id = ((season_id - 1) % MaxSeasonCycle) + 1;
            for (int i = 0; i < SeasonCycleReward.Count; i++)
            {
                if (SeasonCycleReward[i].SeasonCycle == season_id)
                {
                    ret.Add(SeasonCycleReward[i]);
                }
            }
            return ret;
        }
    }
}
