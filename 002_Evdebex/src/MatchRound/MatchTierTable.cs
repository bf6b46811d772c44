/*
 * Loads the tier table from XML and answers lookups by trophy count. Build copies every row into
 * TierList and sorts it by TierTrophy, highest first. Each lookup then scans from the top and
 * takes the first row whose TierTrophy is at most the given trophy count. GetBoxData and the
 * two-argument GetMyTier also check Percentage. GetRewardItem draws one of the matched tier's ten
 * time-box ids, weighted by their rates, through GameItemRandomChoice.ChoiceOne. The win and lose
 * boosts come from the matched tier's handler values, or 1 when no tier matches.
 */
using Evdebex.GameItem;
using System.Collections.Generic;
using Evdebex.Xml;


namespace Evdebex.MatchRound
{
    [System.Xml.Serialization.XmlRoot("TierTable")]
    [XmlOption(Xml.UsingFlags.Client | Xml.UsingFlags.Server)]
    public class TierContainer
    {
        [System.Xml.Serialization.XmlArray("TierTable")]
        [System.Xml.Serialization.XmlArrayItem("Data", typeof(TierData))]
        public List<TierData> infos { get; set; }
    }

    public class TierData
    {
        /// <summary>
        /// Cache behind randomList; XmlIgnore keeps it out of serialization. It is filled on first
        /// access, so changes to the TimeBox properties after that point are not picked up.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        protected List<RandomItemData> _randomList;

        [System.Xml.Serialization.XmlAttribute("TierKey")]
        public int TierKey { get; set; }

        [System.Xml.Serialization.XmlAttribute("TierTrophy")]
        public int TierTrophy { get; set; }

        /// <summary>
        /// Upper bound for the nPercent argument of the lookups below; 0 makes the row accept any
        /// nPercent.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Percentage")]
        public int Percentage { get; set; }

        [System.Xml.Serialization.XmlAttribute("WPBoxID")]
        public int WPBoxID { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_1")]
        public int TimeBoxID_1 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_2")]
        public int TimeBoxID_2 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_3")]
        public int TimeBoxID_3 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_4")]
        public int TimeBoxID_4 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_5")]
        public int TimeBoxID_5 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_6")]
        public int TimeBoxID_6 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_7")]
        public int TimeBoxID_7 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_8")]
        public int TimeBoxID_8 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_9")]
        public int TimeBoxID_9 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_10")]
        public int TimeBoxID_10 { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_1_Rate")]
        public int TimeBoxID_1_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_2_Rate")]
        public int TimeBoxID_2_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_3_Rate")]
        public int TimeBoxID_3_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_4_Rate")]
        public int TimeBoxID_4_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_5_Rate")]
        public int TimeBoxID_5_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_6_Rate")]
        public int TimeBoxID_6_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_7_Rate")]
        public int TimeBoxID_7_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_8_Rate")]
        public int TimeBoxID_8_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_9_Rate")]
        public int TimeBoxID_9_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TimeBoxID_10_Rate")]
        public int TimeBoxID_10_Rate { get; set; }

        [System.Xml.Serialization.XmlAttribute("TierImage")]
        public string TierImage { get; set; }

        [System.Xml.Serialization.XmlAttribute("TierGuide_Name")]
        public string TierGuide_Name { get; set; }

        [System.Xml.Serialization.XmlAttribute("RewardGuideText_1")]
        public string RewardGuideText_1 { get; set; }

        [System.Xml.Serialization.XmlAttribute("RewardGuideText_2")]
        public string RewardGuideText_2 { get; set; }

        [System.Xml.Serialization.XmlAttribute("RewardGuideText_3")]
        public string RewardGuideText_3 { get; set; }

        [System.Xml.Serialization.XmlAttribute("RewardGuideImage_1")]
        public string RewardGuideImage_1 { get; set; }

        [System.Xml.Serialization.XmlAttribute("RewardGuideImage_2")]
        public string RewardGuideImage_2 { get; set; }

        [System.Xml.Serialization.XmlAttribute("RewardGuideImage_3")]
        public string RewardGuideImage_3 { get; set; }

        [System.Xml.Serialization.XmlAttribute("BackGround")]
        public string BackGround { get; set; }

        [System.Xml.Serialization.XmlAttribute("WinStarPointHandler")]
        public double WinStarPointHandler { get; set; }

        [System.Xml.Serialization.XmlAttribute("LoseStarPointHandler")]
        public double LoseStarPointHandler { get; set; }

        /// <summary>
        /// Exposes the ten TimeBox slots as weighted entries for GameItemRandomChoice.ChoiceOne,
        /// built once and then reused.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<RandomItemData> randomList
        {
            get
            {
                // Always adds ten entries in slot order 1 to 10, including slots whose rate is 0,
                // pairing each TimeBoxID with its _Rate cast to ulong as the weight.
                if (_randomList == null)
                {
                    _randomList = new List<RandomItemData>();
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_1_Rate,
                        Item = TimeBoxID_1
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_2_Rate,
                        Item = TimeBoxID_2
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_3_Rate,
                        Item = TimeBoxID_3
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_4_Rate,
                        Item = TimeBoxID_4
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_5_Rate,
                        Item = TimeBoxID_5
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_6_Rate,
                        Item = TimeBoxID_6
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_7_Rate,
                        Item = TimeBoxID_7
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_8_Rate,
                        Item = TimeBoxID_8
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_9_Rate,
                        Item = TimeBoxID_9
                    });
                    _randomList.Add(new RandomItemData
                    {
                        Probability = (ulong)TimeBoxID_10_Rate,
                        Item = TimeBoxID_10
                    });
                }

                return _randomList;
            }
        }
    }
    
    /// <summary>
    /// Trophy-to-tier lookup table; every query below relies on TierList being sorted by
    /// TierTrophy, highest first, which Build sets up.
    /// </summary>
    public class TierTable : BaseTable<int, TierData, TierContainer, TierTable>
    {
        /// <summary>
        /// Filled only by Build; the queries read this list rather than the base items map.
        /// </summary>
        public List<TierData> TierList = new List<TierData>();

        #region override
        protected override bool Build(ref string message, TierContainer container, bool checkValidity)
        {
            // Appends to the existing list without clearing it; Release is what empties it.
            foreach (TierData item in container.infos)
            {
                TierList.Add(item);
            }

            // Multiplying CompareTo by -1 sorts TierTrophy from highest to lowest, so the first
            // row at or under a trophy count is the highest tier that qualifies. Example: tiers 0,
            // 1000 and 2000 sort as 2000, 1000, 0, and 1500 trophies match 1000. List.Sort is
            // unstable, so rows with the same TierTrophy have no fixed order.
            TierList.Sort(delegate(TierData o1, TierData o2)
            {
                return -1 * o1.TierTrophy.CompareTo(o2.TierTrophy);
            });

            // The count reported here is the base items map, not TierList.
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }
        #endregion

        /// <summary>
        /// Returns the highest tier that both fits the trophy count and accepts nPercent. Example
        /// with rows 2000 (Percentage 10) and 1000 (Percentage 0): trophy 2500 with nPercent 5
        /// gives the 2000 row; with nPercent 30 it falls through to the 1000 row.
        /// </summary>
        public TierData GetBoxData(int trophy, int nPercent = 0)
        {
            foreach (var item in TierList)
            {
                if (item.TierTrophy <= trophy)
                {
                    if (item.Percentage == 0)
                        return item;

                    // A larger nPercent skips this row and moves on to the next lower tier.
                    if (nPercent <= item.Percentage)
                    {
                        return item;
                    }
                }
            }

            // Null when no row has TierTrophy at or below trophy, for example when trophy is under
            // the lowest tier.
            return null;
        }

        /// <summary>
        /// Same scan and Percentage rule as GetBoxData, but returns the TierKey, and 1 when nothing
        /// matches.
        /// </summary>
        public int GetMyTier(int trophy, int nPercent = 0)
        {
            foreach (var item in TierList)
            {
                if (item.TierTrophy <= trophy)
                {
                    if (item.Percentage == 0)
                        return item.TierKey;

                    if (nPercent <= item.Percentage)
                    {
                        return item.TierKey;
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// A one-argument call binds here rather than to the overload above, because C# prefers the
        /// candidate with no omitted optional arguments. This version ignores Percentage and takes
        /// the first row at or under trophy.
        /// </summary>
        public int GetMyTier(int trophy)
        {
            foreach (var item in TierList)
            {
                if (item.TierTrophy <= trophy)
                {
                    return item.TierKey;
                }
            }

            return 1;
        }

        /// <summary>
        /// Returns 0 both when no tier matches and when ChoiceOne yields nothing; otherwise it
        /// returns the chosen entry's Item, which is one of the tier's TimeBoxID values.
        /// </summary>
        public int GetRewardItem(int trophy, int nPercent = 0)
        {
            TierData data = GetBoxData(trophy, nPercent);

            if (data == null)
                return 0;

            var result = GameItemRandomChoice.ChoiceOne(data.randomList);

            if (result != null)
                return (int)result.Item;

            return 0;
        }

        /// <summary>
        /// Clears both the base items and TierList, so a later Build starts from empty collections.
        /// </summary>
        public override void Release()
        {
            items.Clear();

            if (TierList != null)
            {
                TierList.Clear();
            }
        }

        /// <summary>
        /// Ignores Percentage and returns the WinStarPointHandler of the first row at or under
        /// trophy, or 1 when none matches.
        /// </summary>
        public double GetTierWinBoost(int trophy)
        {
            foreach (var item in TierList)
            {
                if (item.TierTrophy <= trophy)
                {
                    return item.WinStarPointHandler;
                }
            }

            return 1;
        }

        /// <summary>
        /// Same scan as GetTierWinBoost, returning LoseStarPointHandler, or 1 when none matches.
        /// </summary>
        public double GetTierLoseBoost(int trophy)
        {
            foreach (var item in TierList)
            {
                if (item.TierTrophy <= trophy)
                {
                    return item.LoseStarPointHandler;
                }
            }

            return 1;
        }
    }

}
