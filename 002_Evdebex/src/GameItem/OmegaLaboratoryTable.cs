/*
 * Loads Omega set rows keyed by set ID and keeps, for each set, a map from rarity (Superior,
 * Unique, Epic, Legendary) to a gear option ID. Lookups turn an OmegaSet row's set ID and rarity
 * byte into an option ID and then a GearOption. Other helpers go through GameItemTable and
 * GearSetTable to scan gear from an experience list or a purchase list and find which rarity of a
 * set is held. GearItemTable supplies a set's minimum gear for a category.
 */
using System;
using System.Collections.Generic;
using Evdebex.Common;
using Evdebex.Experience;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class OmegaLaboratoryTable : BaseTable<int, OmegaLaboratoryData, OmegaLaboratoryContainer, OmegaLaboratoryTable>
    {
        private Dictionary<int, Dictionary<Rarity, int>> options = new Dictionary<int, Dictionary<Rarity, int>>();

        /// <summary>
        /// Any exception ends the build with only the file name in the message, for example a null
        /// row or a set ID seen twice (its rarity map would get the same keys again). Rows already
        /// added stay until Release.
        /// </summary>
        protected override bool Build(ref string message, OmegaLaboratoryContainer container, bool checkValidity)
        {
            try
            {
                for (var i = 0; i < container.items.Count; ++i)
                {
                    var info = container.items[i];
                    Items.Add(info.OmegaSetID, info);

                    Dictionary<Rarity, int> oSetOption;
                    if (!options.TryGetValue(info.OmegaSetID, out oSetOption))
                    {
                        oSetOption = new Dictionary<Rarity, int>();
                        options.Add(info.OmegaSetID, oSetOption);
                    }

                    oSetOption.Add(Rarity.Superior, info.OptionID_Superior);
                    oSetOption.Add(Rarity.Unique, info.OptionID_Unique);
                    oSetOption.Add(Rarity.Epic, info.OptionID_Epic);
                    oSetOption.Add(Rarity.Legendary, info.OptionID_Legendary);
                }
            }
            catch
            {
                message += string.Format("Build Failed : {0}\n", XmlFileName);

                return false;
            }
            return true;
        }

        public override void Release()
        {
            if (null != items)
            {
                items.Clear();
            }

            if (null != options)
            {
                options.Clear();
            }
        }
        /// <summary>
        /// Returns 0 when the set or its rarity is absent, so 0 also stands for "no option".
        /// </summary>
        public int GetOmegaSetEffect(int set_id, Rarity rarity)
        {
            Dictionary<Rarity, int> oSetOption;
            if (options.TryGetValue(set_id, out oSetOption))
            {
                int optionId = 0;
                if (oSetOption.TryGetValue(rarity, out optionId))
                {
                    return optionId;
                }
            }

            return 0;
        }
        public int GetOmegaSetOptionID(OmegaSet omegaSet)
        {
            if (omegaSet == null)
            {
                return 0;
            }

            int set_id = omegaSet.set_id;
            // The stored rarity byte is cast straight to the Rarity enum, so it must follow the
            // enum's numbering.
            Rarity rarity = (Rarity)omegaSet.rarity;

            Dictionary<Rarity, int> oSetOption;
            if (options.TryGetValue(set_id, out oSetOption))
            {
                int optionId = 0;
                if (oSetOption.TryGetValue(rarity, out optionId))
                {
                    return optionId;
                }
            }

            return 0;
        }
        public GearOption GetOmegaSetOption(OmegaSet omegaSet)
        {
            int optionId = GetOmegaSetOptionID(omegaSet);
            // 0 is the no-option value from the lookup, so no GearOption is fetched for it.
            if (optionId == 0)
            {
                return null;
            }

            return GearOptionTable.instance.Get(optionId);
        }

        // 인벤토리에 해당 세트의 보유 장비에 대한 레어도
        public int GetInventoryGearSetRarity(IList<ExperienceData> exp_list, int set_id)
        {
            // Keeps, for each target category, the highest-rarity gear of the set found among the
            // entries' ExperienceSubType item IDs. Entries that are null, not gear, in another set
            // or in no valid category are skipped.
            var map = new Dictionary<GearSet.TargetCategory, GearItemData>();
            foreach (var exp in exp_list)
            {
                if (exp == null)
                {
                    continue;
                }
                var gear = exp.ExperienceSubType;
                var gear_info = GameItemTable.Instance.GetItemData(gear) as GearItemData;
                if (gear_info == null)
                {
                    continue;
                }
                var gear_set_info = GearSet.GearSetTable.instance.Find(gear);
                if (gear_set_info == null || gear_set_info.ID != set_id)
                {
                    continue;
                }
                var category = gear_set_info.GetTargetCategory(gear);
                if (category == GearSet.TargetCategory.Invalid)
                {
                    continue;
                }

                GearItemData target;
                if (map.TryGetValue(category, out target))
                {
                    if (target.rarity < gear_info.rarity)
                    {
                        map[category] = gear_info;
                    }
                }
                else
                {
                    map.Add(category, gear_info);
                }
            }

            // The set counts only when all three categories are filled; the result is then the
            // lowest of the three best rarities. Example: best rarities of 4, 3 and 5 give 3.
            if (map.Count != 3)
            {
                return 0;
            }
            var rarity = int.MaxValue;
            foreach (var e in map)
            {
                if (rarity > e.Value.rarity)
                {
                    rarity = e.Value.rarity;
                }
            }
            return rarity;
        }

        // 구매 장비 (구입 + 퀘스트) 중에 해당 세트의 레어도
        public GearItemData GetTargetGear(HashSet<int> purchaseItemList, int set_id, GearSet.TargetCategory targetCategory)
        {
            GearItemData gearInfo = null;
            int target_rarity = int.MaxValue;
            foreach (var gear in purchaseItemList)
            {
                var gear_info = GameItemTable.Instance.GetItemData(gear) as GearItemData;
                if (gear_info == null)
                {
                    continue;
                }
                var gear_set_info = GearSet.GearSetTable.instance.Find(gear);
                if (gear_set_info == null || gear_set_info.ID != set_id)
                {
                    continue;
                }
                if (gear_set_info.GetTargetCategory(gear) != targetCategory)
                {
                    continue;
                }

                // Keeps the highest-rarity match; on equal rarity, the first one met in the hash
                // set's enumeration order stays.
                if (gearInfo != null)
                {
                    if (gearInfo.rarity < gear_info.rarity)
                    {
                        gearInfo = gear_info;
                        if (target_rarity > gear_info.rarity)
                        {
                            target_rarity = gear_info.rarity;
                        }
                    }
                }
                else
                {
                    gearInfo = gear_info;
                    if (target_rarity > gear_info.rarity)
                    {
                        target_rarity = gear_info.rarity;
                    }
                }
            }

            return gearInfo;
        }

        /// <summary>
        /// Returns null when the set is unknown or has no minimum item (ID 0) for the category.
        /// </summary>
        public GearItemData GetMinGear(int setId, GearSet.TargetCategory category)
        {
            var gearSet = GearSet.GearSetTable.instance.Get(setId);
            if (gearSet == null) {
                return null;
            }
            var minId = gearSet.GetTargetMinItem(category);
            if (minId == 0) {
                return null;
            }
            return GearItemTable.instance.Get(minId);
        }

    }

    /// <summary>
    /// One database row naming an Omega set and a rarity; GetOmegaSetOptionID reads both.
    /// </summary>
    [Evdebex.Database.DatabaseResult()]
    public class OmegaSet
    {
        [Evdebex.Database.DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "set_id")]
        public Int32 set_id { get; set; }

        [Evdebex.Database.DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "rarity")]
        public byte rarity { get; set; }
    }
}
