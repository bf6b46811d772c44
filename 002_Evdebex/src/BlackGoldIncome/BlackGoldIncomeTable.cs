/*
 * Loads clan black-gold income bands, attaches each reward row to the band that shares its ID, and
 * answers clan-level lookups. Each lookup returns a copy whose gold values are scaled by the clan
 * rate from GameCustomTable. Lookups see only the bands that Build has added.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.GameCustomData;

namespace Evdebex.BlackGoldIncome
{
    public class BlackGoldIncomeTable : BaseTable<int, BlackGoldIncomeLevelData, BlackGoldIncomeContainer, BlackGoldIncomeTable>
    {
        protected override bool Build(ref string message, BlackGoldIncomeContainer container, bool checkValidity)
        {
            List<BlackGoldIncomeLevelData> levelData = container.LevelItems;
            for (int i = 0; i < levelData.Count; i++)
            {
                // Only the first band with a given ID is kept; later duplicates are skipped
                // without any message.
                if (!items.ContainsKey(levelData[i].ItemID))
                {
                    items.Add(levelData[i].ItemID, levelData[i]);
                }
            }

            foreach (BlackGoldIncomePriceData priceData in container.PriceItems)
            {
                // Each reward row's ID must match a loaded band, because the indexer is used
                // directly; each band's list is created the first time a row arrives for it.
                if (items[priceData.ItemID].PriceData == null)
                {
                    items[priceData.ItemID].PriceData = new List<BlackGoldIncomePriceData>();
                }
                items[priceData.ItemID].PriceData.Add(priceData);
            }
            return true;
        }

        public BlackGoldIncomeLevelData GetBlackGoldIncome(int clan_level)
        {
            foreach (BlackGoldIncomeLevelData item in items.Values)
            {
                if (clan_level >= item.MinLv && clan_level <= item.MaxLv)
                {
                    // Returns a fresh copy, so the rate is applied to new objects on each call and
                    // the stored bands stay unscaled.
                    BlackGoldIncomeLevelData inc = new BlackGoldIncomeLevelData()
                    {
                        ItemID = item.ItemID,
                        MinLv = item.MinLv,
                        MaxLv = item.MaxLv,
                        RewardPeriod = item.RewardPeriod,
                        PriceData = new List<BlackGoldIncomePriceData>()
                    };

                    for (int i = 0; item.PriceData != null && i < item.PriceData.Count; i++)
                    {
                        inc.PriceData.Add(new BlackGoldIncomePriceData()
                        {
                            ItemID = item.PriceData[i].ItemID,
                            RewardID = item.PriceData[i].RewardID,
                            RewardType = item.PriceData[i].RewardType,
                            RewardWeight = item.PriceData[i].RewardWeight,
                            RewardValue = (int)(item.PriceData[i].RewardValue * GameCustomTable.Instance.GetClanAlbaGoldRate()),
                            StringID = item.PriceData[i].StringID
                        });
                    }

                    return inc;
                }
            }

            // Null when no band's inclusive MinLv..MaxLv range holds the level.
            return null;
        }

        public override void Release()
        {
            Items.Clear();
        }
    }
}
