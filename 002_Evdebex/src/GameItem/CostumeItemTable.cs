/*
 * Turns a costume container into lookup tables: item ID to item, costume type to its active item
 * IDs, achievement ID to the items it unlocks, set type to its items, face item ID to face
 * dependency data, and option ID to its resolved option elements. Build fills these in three
 * passes (items, face entries, options), and each pass stops with a message at the first null or
 * repeated ID. Build clears nothing, so Release has to run before building again, or the repeat
 * checks will trip on the old entries. GetRandomItem draws from the active lists with a fixed-seed
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.Common;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class CostumeItemTable : BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>
    {
        protected override bool Build(ref string message, CostumeItemContainer container, bool checkValidity)
        {
            for (var i = 0; i < container.items.Count; ++i)
            {
                var info = container.items[i];
                if (info == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: CostumeItemData is Null]\n");
                    return false;
                }

                // The duplicate check comes before the active, unlock and set registrations, so a
                // repeated ID never reaches those tables; it ends the build instead.
                if (!Items.ContainsKey(info.itemID))
                {
                    Items.Add(info.itemID, info);
                }
                else
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format(string.Format("  [Cause: Duplicate Item ID : {0}]\n", info.itemID));
                    return false;
                }
                // Only active items enter the per-type lists. A list is created on first use, so
                // any list that exists holds at least one ID, which GetRandomItem relies on when
                // it calls random.Next on the count.
                if (info.IsActive)
                {
                    List<int> listItems = null;
                    activeItemsByTypes.TryGetValue(info.costumeType, out listItems);
                    if (listItems == null)
                    {
                        listItems = new List<int>();
                        activeItemsByTypes.Add(info.costumeType, listItems);
                    }
                    listItems.Add(info.itemID);
                }
                // Achievement IDs of zero or below mean no unlock link. One achievement can unlock
                // several costumes, and they are gathered in row order.
                if (info.achievementID > 0) {
                    List<CostumeItemData> list = null;
                    if (!this.unlockTable.TryGetValue(info.achievementID, out list)) {
                        list = new List<CostumeItemData>();
                        this.unlockTable.Add(info.achievementID, list);
                    }
                    list.Add(info);
                }
                // A set type above zero files the item under that set, and findAllSetItem reads
                // the same key back as a list of items.
                if (info.setType > 0)
                {
                    _setItemInfo.Add(info.setType, info);
                }
            }

            for (var i = 0; i < container.FaceInfoItems.Count; ++i)
            {
                var info = container.FaceInfoItems[i];
                if (info == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: FaceDependencyData is Null]\n");
                    return false;
                }
                if (!_faceDependencyInfo.ContainsKey(info.faceItemID))
                {
                    _faceDependencyInfo.Add(info.faceItemID, info);
                }
                else
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format(string.Format("  [Cause: Duplicate FaceDependencyData ID : {0}]\n", info.faceItemID));
                    return false;
                }
            }

            for (var i = 0; i < container.OptionList.Count; ++i)
            {
                var info = container.OptionList[i];
                if (info == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: CostumeOptionData is Null]\n");
                    return false;
                }
                // For each new option ID, Init parses its comma-separated values, and each value
                // is matched to the first element in OptionElemList with that OptionID. List.Find
                // yields null when nothing matches, and that null is stored in the list as is.
                // Example: Values "4,9" gives the elements whose OptionID is 4 and 9, in that
                // order.
                if (!_optionDataInfo.ContainsKey(info.OptionID))
                {
                    info.Init();
                    List<CostumeOptionElem> list = new List<CostumeOptionElem>();
                    foreach (var optionElemID in info.OptionValues)
                    {
                        var optionElem = container.OptionElemList.Find(o => o.OptionID == optionElemID);
                        list.Add(optionElem);
                    }
                    _optionDataInfo.Add(info.OptionID, list);
                }
                else
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format(string.Format("  [Cause: Duplicate CostumeOptionData ID : {0}]\n", info.OptionID));
                    return false;
                }
            }

            return true;
        }

        public FaceDependencyData GetFaceDependencyInfo(int faceItemID)
        {
            FaceDependencyData info = null;
            if (_faceDependencyInfo != null)
            {
                _faceDependencyInfo.TryGetValue(faceItemID, out info);
            }
            return info;
        }

        /// <summary>
        /// Scans every face entry and returns the first whose value for the given costume type
        /// equals subItemID. If several match, dictionary enumeration order decides which one is
        /// returned; if none match, the result is null.
        /// </summary>
        public FaceDependencyData GetFaceDependencyInfoBySubItem(int subItemID, CostumeType type)
        {
            FaceDependencyData info = null;
            if (_faceDependencyInfo != null)
            {
                foreach (var e in _faceDependencyInfo)
                {
                    if (e.Value[type] == subItemID)
                    {
                        return e.Value;
                    }
                }
            }
            return info;
        }

        public List<CostumeOptionElem> GetCostumeOptionElemList(int id)
        {
            List<CostumeOptionElem> info = null;
            if (_optionDataInfo != null)
            {
                _optionDataInfo.TryGetValue(id, out info);
            }
            return info;
        }

        /// <summary>
        /// Returns null both for an unknown set type and when the set store is null.
        /// </summary>
        public List<CostumeItemData> findAllSetItem(int _setTypeID)
        {
            if (null == _setItemInfo || !_setItemInfo.ContainsKey(_setTypeID))
            {
                return null;
            }

            return _setItemInfo[_setTypeID];
        }

        private Dictionary<int, FaceDependencyData> _faceDependencyInfo = new Dictionary<int, FaceDependencyData>();
        private MultiSortedDictionary<int, CostumeItemData> _setItemInfo = new MultiSortedDictionary<int, CostumeItemData>();
        private Dictionary<int, List<CostumeOptionElem>> _optionDataInfo = new Dictionary<int, List<CostumeOptionElem>>();
        private Dictionary<int, List<CostumeItemData>> unlockTable = new Dictionary<int, List<CostumeItemData>>();
        /// <summary>
        /// The fixed seed makes the sequence of random picks the same each time a table instance is
        /// created.
        /// </summary>
        Random random = new Random(7979);

        private Dictionary<CostumeType, List<int>> activeItemsByTypes = new Dictionary<CostumeType, List<int>>();

        /// <summary>
        /// Picks uniformly among the active item IDs of the type and resolves the chosen ID through
        /// Get. Returns null for a type with no active items.
        /// </summary>
        public CostumeItemData GetRandomItem(CostumeType type)
        {
            List<int> listItems = null;
            activeItemsByTypes.TryGetValue(type, out listItems);
            if (listItems != null)
            {
                var index = random.Next(listItems.Count);
                return Get(listItems[index]);
            }
            return null;
        }

        /// <summary>
        /// unlockTable is cleared here as well, so a later Build starts from empty lists.
        /// </summary>
        public override void Release()
        {
            if (null != Items)
            {
                Items.Clear();
            }
            if (null != _setItemInfo)
            {
                _setItemInfo.Clear();
            }
            if (null != _optionDataInfo)
            {
                _optionDataInfo.Clear();
            }
            if (null != _faceDependencyInfo)
            {
                _faceDependencyInfo.Clear();
            }
            if (null != activeItemsByTypes)
            {
                activeItemsByTypes.Clear();
            }
            if (null != unlockTable)
            {
                unlockTable.Clear();
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, or null when the achievement unlocks
        /// nothing.
        /// </summary>
        public List<CostumeItemData> GetUnlockItems(int achievementId)
        {
            List<CostumeItemData> list = null;
            unlockTable.TryGetValue(achievementId, out list);
            return list;
        }

        /// <summary>
        /// A comparison-style method that orders items by rarity, highest first; it finds both
        /// items with a linear scan of Items.Values. Example: rarities 3 and 5 give 5.CompareTo(3),
        /// a positive result, so itemId1 sorts after itemId2. If either ID is not found, the two
        /// count as equal.
        /// </summary>
        public int CostumeSort(int itemId1, int itemId2)
        {
            CostumeItemData item1 = null;
            CostumeItemData item2 = null;
            foreach (var item in Items.Values)
            {
                if (item1 == null && item.itemID == itemId1)
                {
                    item1 = item;
                }
                if (item2 == null && item.itemID == itemId2)
                {
                    item2 = item;
                }
                if(item1 != null && item2 != null)
                {
                    break;
                }
            }
            if (item1 == null || item2 == null)
            {
                return 0;
            }

            return item2.rarity.CompareTo(item1.rarity);
        }
    }

    public class CostumeOptionData
    {
        [System.Xml.Serialization.XmlAttribute("OptionID")]
        public int OptionID { get; set; }
        [System.Xml.Serialization.XmlAttribute("Values")]
        public string _optionValues { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public List<int> OptionValues
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilds OptionValues from the comma-separated attribute, clearing and reusing any
        /// earlier list so that repeated calls do not pile up values. int.Parse throws on a piece
        /// that is not an integer, and only values above zero are kept, so "3,0,7" yields [3, 7].
        /// </summary>
        public void Init()
        {
            if (OptionValues == null)
            {
                OptionValues = new List<int>();
            }
            else
            {
                OptionValues.Clear();
            }
            var values = _optionValues.Split(',');
            foreach (var v in values)
            {
                int value = int.Parse(v);
                if (value > 0)
                    OptionValues.Add(value);
            }
        }

        /// <summary>
        /// Reads that are out of range, or made while the list is null, are caught and return 0
        /// instead of throwing.
        /// </summary>
        public int this[int Index]
        {
            get
            {
                try
                {
                    return OptionValues[Index];
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
    }

    /// <summary>
    /// One option element. Its OptionID is what the values in CostumeOptionData refer to, and Build
    /// resolves those values into lists of these elements.
    /// </summary>
    public class CostumeOptionElem
    {
        [System.Xml.Serialization.XmlAttribute("OptionID")]
        public int OptionID { get; set; }
        [System.Xml.Serialization.XmlAttribute("TypeID")]
        public CostumeItemOption TypeID { get; set; }
        [System.Xml.Serialization.XmlAttribute("ValueParam")]
        public int ValueParam { get; set; }
    }
}
