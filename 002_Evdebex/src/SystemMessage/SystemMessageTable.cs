/*
 * Lookup table of SystemMessageData keyed by eSystemMessageType, filled by Build and emptied by
 * Release. The CheckSystemMsg overloads decide whether an event earns a system message: by a plain
 * value, by a GearItemData's premium type, id and rarity, or by a GearItem whose rarity and SUB
 * options meet the row's thresholds. GetOptionCount and GetLowRarity return figures from that last
 * check.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.GameItem;

namespace Evdebex.SystemMessage
{
    public class SystemMessageTable : BaseTable<eSystemMessageType, SystemMessageData, SystemMessageContainer, SystemMessageTable>
    {
        protected override bool Build(ref string message, SystemMessageContainer container, bool checkValidity)
        {
            foreach (var data in container.items)
            {
                // A repeated Type ends the build at once with false and appends no text to
                // message; entries added before it stay in items.
                if(items.ContainsKey(data.Type))
                    return false;

                try
                {
                    items.Add(data.Type, data);
                }
                catch (Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e);
                    return false;
                }
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
        }

        /// <summary>
        /// List.Find returns 0 when nothing matches, and Values holds only positive numbers, so !=
        /// 0 means value is listed. For example, Values [3,5] with value 5 gives true and value 4
        /// gives false; a value of 0 or less is always false.
        /// </summary>
        public bool CheckSystemMsg(eSystemMessageType type, int value)
        {
            if (Items.ContainsKey(type) && Items[type].Values.Find(find => { return find == value; }) != 0)
                return true;

            return false;
        }

        public bool CheckSystemMsg(eSystemMessageType type, GearItemData item)
        {
            if (item == null)
                return false;

            // 스페셜 본부 아이템 표시.
            if (PremiumGearType.Omega == item.premiumGear)
            {
                return true;
            }

            // These six item ids never produce a message, though an Omega premium item has already
            // returned true above.
            if (item.itemID == 24059 || item.itemID == 25059 || item.itemID == 26059 || item.itemID == 44025 || item.itemID == 45025 || item.itemID == 46025)
                return false;

            // Same positive-only Find test as the value overload, applied to the item's rarity.
            if (Items.ContainsKey(type) && Items[type].Values.Find(find => { return find == item.rarity; }) != 0)
                return true;

            return false;
        }

        public bool CheckSystemMsg(eSystemMessageType type, GearItem item)
        {
            if (item == null)
                return false;

            try
            {
                if (Items.ContainsKey(type))
                {
                    // All three lists are read at one index: the position of the item's rarity in
                    // Values selects the minimum option rarity in Values2 and the required count
                    // in Values3. Example: Values [4,5], Values2 [3,4], Values3 [2,3] and rarity 5
                    // give index 1, so at least 3 SUB options of rarity 4 or more are needed.
                    int itemIdx = Items[type].Values.FindIndex(x => x == item.Rarity);
                    if (itemIdx >= 0)
                    {
                        List<GearOption> options = item.Options;

                        int count = 0;
                        for (int a = 0; a < options.Count; a++)
                        {
                            if (options[a] != null && options[a].Rarity >= Items[type].Values2[itemIdx] && options[a].GroupType == GearOptionGroupType.SUB)
                            {
                                count++;
                            }
                        }

                        if (count >= Items[type].Values3[itemIdx])
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any exception, such as an index beyond Values2 or Values3, is swallowed and ends up
            // here as false.
            return false;
        }

        /// <summary>
        /// Counts the same SUB options that CheckSystemMsg tests, without comparing against
        /// Values3. An exception ends the loop and returns the count reached so far, and a missing
        /// type or an unlisted rarity gives 0.
        /// </summary>
        public int GetOptionCount(eSystemMessageType type, GearItem item)
        {
            int count = 0;

            if (item == null)
                return count;

            try
            {
                if (Items.ContainsKey(type))
                {
                    int itemIdx = Items[type].Values.FindIndex(x => x == item.Rarity);
                    if (itemIdx >= 0)
                    {
                        List<GearOption> options = item.Options;

                        for (int a = 0; a < options.Count; a++)
                        {
                            if (options[a].Rarity >= Items[type].Values2[itemIdx] && options[a].GroupType == GearOptionGroupType.SUB)
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return count;
        }

        /// <summary>
        /// Returns the lowest rarity among SUB options that pass the Values2 threshold, starting
        /// from 7. So 7 comes back when item is null, the type is absent or no option qualifies;
        /// for example, qualifying rarities 5 and 4 give 4. Here there is no try, so exceptions
        /// reach the caller.
        /// </summary>
        public int GetLowRarity(eSystemMessageType type, GearItem item)
        {
            int count = 7;

            if (item == null)
                return count;

            if (Items.ContainsKey(type))
            {
                int itemIdx = Items[type].Values.FindIndex(x => x == item.Rarity);
                if (itemIdx >= 0)
                {
                    List<GearOption> options = item.Options;

                    for (int a = 0; a < options.Count; a++)
                    {
                        if (options[a].Rarity >= Items[type].Values2[itemIdx] &&
                            options[a].GroupType == GearOptionGroupType.SUB && count > options[a].Rarity)
                        {
                            count = options[a].Rarity;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>The message row for a found gold gacha (null when the table has none).</summary>
        public SystemMessageData GoldGachaData
        {
            get
            {
                SystemMessageData data;
                return items.TryGetValue(eSystemMessageType.FindGoldGacha, out data) ? data : null;
            }
        }

        public SystemMessageData GetMessageData(eSystemMessageType type, int value)
        {
            return null;
        }
    }
}
