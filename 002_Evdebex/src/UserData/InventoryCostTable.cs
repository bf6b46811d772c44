/*
 * Loads the inventory expansion price steps from XML and answers which step comes next. Build sums
 * every step's DeltaCount into MaxInventoryCount and the free steps (Price 0) into
 * InitialInventoryCount, and it keeps the step list for GetNextItem.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;


namespace Evdebex.UserData
{
    [XmlRoot("InventoryCostTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class InventoryCostContainer
    {
        [XmlArray("InventoryCost")]
        [XmlArrayItem("Data")]
        public List<InventoryCostItem> itemList { get; set; }
    }

    public class InventoryCostItem
    {
        [XmlAttribute("InventoryDeltaCount")]
        public byte DeltaCount;

        [XmlAttribute("Price")]
        public int Price;
    }

    public class InventoryCostTable : BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>
    {
        public byte MaxInventoryCount
        {
            get;
            private set;
        }

        public byte InitialInventoryCount
        {
            get;
            private set;
        }

        public List<InventoryCostItem> ItemList;

        protected override bool Build(ref string message, InventoryCostContainer container, bool checkValidity)
        {
            int i;
            for (i = 0; i < container.itemList.Count; i++)
            {
                InventoryCostItem item = container.itemList[i];

                if (item.Price == 0)
                {
                    // Byte compound addition narrows the result, so totals above 255 wrap; because
                    // Build only adds, Release must reset the counts before building again.
                    InitialInventoryCount += item.DeltaCount;
                }

                MaxInventoryCount += item.DeltaCount;
            }

            ItemList = container.itemList; // 주소참조

            return true;
        }

        public override void Release()
        {
            MaxInventoryCount = 0;
            InitialInventoryCount = 0;
        }

        /// <summary>
        /// Walks the steps, subtracting each DeltaCount from the given count until it reaches 0 or
        /// less, and returns the step reached. With deltas 10, 5, 5, a count of 15 returns the
        /// third step, 0 returns the first, and 20 or more returns null.
        /// </summary>
        public InventoryCostItem GetNextItem(int inventroyCount)
        {
            int i;
            for (i = 0; i < ItemList.Count; i++)
            {
                InventoryCostItem item = ItemList[i];

                if (inventroyCount <= 0)
                {
                    return item;
                }

                inventroyCount -= item.DeltaCount;
            }

            return null;
        }
    }
}
