/*
 * Holds one clan-level band read from XML, plus the weighted reward rows attached to it after
 * loading, and draws one of those rows at random in proportion to RewardWeight.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Evdebex.BlackGoldIncome
{
    public class BlackGoldIncomeLevelData
    {
        [XmlAttribute("BlackGoldIncomeID")]
        public int ItemID { get; set; }
        [XmlAttribute("MinLV")]
        public int MinLv { get; set; }
        [XmlAttribute("MaxLV")]
        public int MaxLv { get; set; }
        [XmlAttribute("RewardPeriod")]
        public int RewardPeriod { get; set; }

        private int totalRewardWeight = 0;
        private int TotalRewardWeight
        {
            get
            {
                // The sum of all PriceData weights is computed on first read and cached; a result
                // of zero is computed again on the next read.
                if (totalRewardWeight == 0)
                {
                    if (PriceData != null)
                    {
                        foreach (BlackGoldIncomePriceData data in PriceData)
                        {
                            totalRewardWeight += data.RewardWeight;
                        }
                    }
                }
                return totalRewardWeight;
            }
        }

        [XmlIgnore]
        public List<BlackGoldIncomePriceData> PriceData { get; set; }

        public BlackGoldIncomePriceData PickReward()
        {
            // Draws from 1 to the total weight inclusive, then subtracts each weight in order
            // until it reaches zero or below. With weights 3, 5 and 2, a draw of 7 goes to 4 and
            // then to -1, so the second row is returned.
            int weight = GameItem.GameItemRandomChoice.randomSeed.Next(1, TotalRewardWeight + 1);
            foreach (var data in PriceData)
            {
                weight -= data.RewardWeight;
                if (weight <= 0)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
