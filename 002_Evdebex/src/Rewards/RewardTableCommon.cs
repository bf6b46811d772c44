/*
 * Loads reward packages and reward icon settings from an XML RewardTable and answers lookups on
 * them. Build groups package rows into one list per PackageID. For each reward type it records
 * icon thresholds, a sort number and a description ID. The Get methods read those maps and return
 * null or 0 when nothing matches.
 */
namespace Evdebex.Rewards
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using Evdebex.Database;
    using Evdebex.Xml;

    [XmlRoot("RewardTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class RewardContainer
    {
        [XmlArray("PackageItemList")]
        [XmlArrayItem("Data")]
        public List<PackageItemData> items { get; set; }

        [XmlArray("RewardIconImageList")]
        [XmlArrayItem("Data")]
        public List<RewardIconData> icons { get; set; }
        
        [XmlIgnore]
        public string procName { get { return "GM_PACKAGE_ITEM_DATA_CREATE_ON_BUILD"; } }
    }

    public class RewardTable : BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>
    {
        protected override bool Build(ref string message, RewardContainer container, bool checkValidity)
        {
            items.Clear();
            iconNames.Clear();
            descIds.Clear();
            
            // Rows keep their XML order within a package list, and each entry is the cached
            // RewardItem instance from PackageItemData, so the lists share those objects.
            foreach (var target in container.items)
            {
                if (!items.ContainsKey(target.PackageID))
                   items.Add(target.PackageID, new List<RewardItem>());

                items[target.PackageID].Add(target.RewardItem);
            }
            foreach (var iconData in container.icons)
            {
                // Only rows with a valid icon name join the threshold list and set the sort
                // number. When several rows share a reward type, the last one's DrectionSort wins.
                if (XmlUtil.IsValidString(iconData.iconName))
                {
                    iconDatas.Add(iconData);
                    sortNum[iconData.rewardType] = iconData.DrectionSort;
                }
                if (XmlUtil.IsValidString(iconData.descId))
                {
                    descIds[iconData.rewardType] = iconData.descId;
                }
            }
            return true;
        }

        public List<RewardItem> GetPackageItem(int packageId)
        {
            // Returns the stored list itself, so a caller that changes it changes the table.
            if (Items.ContainsKey(packageId))
                return Items[packageId];
            else
                return null;
        }

        public List<RewardItem> GetRewards(int packageId, int bonusHandler)
        {
            // Amounts are multiplied by bonusHandler. With 1 the stored list is returned
            // unchanged; otherwise new items are built, e.g. VALUE 100 with bonusHandler 3 gives
            // 300, carrying only type, ID and amount.
            var ret = Get(packageId);
            if (ret == null)
                return null;

            if (bonusHandler == 1)
                return ret;

            var list = new List<RewardItem>();
            foreach (var row in ret)
            {
                var item = new RewardItem(row.TYPE, row.ID, row.VALUE * bonusHandler);
                list.Add(item);
            }
            return list;
        }

        public string GetIconData(string rewardType, int value)
        {
            // Picks the last entry in list order whose iconValue is at most value. Rows for "G" at
            // 0, 1000 and 5000 in that order with value 2500 give the 1000 row's icon; a value
            // below every threshold returns null.
            if(iconDatas.Any(t => t.rewardType == rewardType && value >= t.iconValue))
            {
                return iconDatas.Last(t => t.rewardType == rewardType && value >= t.iconValue).iconName;
            }
            else
            {
                return null;
            }
        }

        public string GetDescId(string rewardType)
        {
            string desc = null;
            descIds.TryGetValue(rewardType, out desc);
            return desc;
        }

        public int GetSortNum(string rewardType)
        {
            // A missing type falls back to 0, the default TryGetValue leaves.
            int sortNumber = 0;
            sortNum.TryGetValue(rewardType, out sortNumber);
            return sortNumber;
        }

        public override void Release()
        {
            items.Clear();
            iconNames.Clear();
            descIds.Clear();
            sortNum.Clear();
        }

        Dictionary<string, string> iconNames = new Dictionary<string, string>();
        List<RewardIconData> iconDatas = new List<RewardIconData>();
        Dictionary<string, string> descIds = new Dictionary<string, string>();
        Dictionary<string, int> sortNum = new Dictionary<string, int>();
    }
}
