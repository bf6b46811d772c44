/*
 * Loads subscription shop products and their reward details from an XML SubScriptionProductTable.
 * Build keys products by product ID, and keys the first and daily reward rows by ProductID in a
 * static map. GetSubItemData reads that map, and ProductList turns the used products into shop
 * entries ordered by OrderNo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Shop
{
    [XmlRoot("SubScriptionProductTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SubScriptionProductContainer
    {

        /// <summary>
        /// Product rows and reward rows are separate lists, linked only through the product ID.
        /// </summary>
        [XmlArray("SubScriptionProduct")]
        [XmlArrayItem("Data", typeof(SubScriptionProductData))]
        public List<SubScriptionProductData> items { get; set; }

        [XmlArray("SubScriptionItem")]
        [XmlArrayItem("Data", typeof(SubScriptionProductItem))]
        public List<SubScriptionProductItem> sitem { get; set; }
    }

    public class SubScriptionProductData : ShopBaseData
    {
        [XmlAttribute("Period")]
        public int Period { get; set; }

        [XmlAttribute("Limit")]
        public bool Limit { get; set; }

        [XmlAttribute("OrderNo")]
        public int OrderNo { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("SubDesc")]
        public string SubDesc { get; set; }

        [XmlAttribute("Image")]
        public string Image { get; set; }

        /// <summary>
        /// Fixed for every subscription product, whatever the data holds.
        /// </summary>
        public override ShopCategory category
        {
            get
            {
                return ShopCategory.SUBSCRIPTION;
            }
        }
    }

    /// <summary>
    /// Looked up by ProductID through GetSubItemData.
    /// </summary>
    public class SubScriptionProductItem
    {
        [XmlAttribute("ProductID")]
        public int ProductID { get; set; }

        [XmlAttribute("FirstRewardItemType")]
        public string FirstRewardItemType { get; set; }

        [XmlAttribute("FirstRewardValue")]
        public int FirstRewardValue { get; set; }

        [XmlAttribute("DailyRewardItemType")]
        public string DailyRewardItemType { get; set; }

        [XmlAttribute("DailyRewardValue")]
        public int DailyRewardValue { get; set; }
    }

    public class SubScriptionProductTable : BaseTable<int, SubScriptionProductData, SubScriptionProductContainer, SubScriptionProductTable>
    {

        /// <summary>
        /// Static and shared by every instance. Build never clears it, so Release must come before
        /// a rebuild or Add throws on a repeated ProductID.
        /// </summary>
        static Dictionary<int, SubScriptionProductItem> _subdata = new Dictionary<int, SubScriptionProductItem>();

        protected override bool Build(ref string message, SubScriptionProductContainer container, bool checkValidity)
        {

            foreach (var item in container.items)
            {
                // The first duplicate product ID ends Build with false, and rows already added
                // remain in items.
                if (items.ContainsKey(item.productID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: id:{0} is Duplicate!]\n", item.productID);
                    return false;
                }
                try
                {
                    items.Add(item.productID, item);
                }
                catch (System.Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e);
                    return false;
                }
            }
            foreach (var item in container.sitem)
            {
                _subdata.Add(item.ProductID, item);
            }
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
            _subdata.Clear();
        }

        /// <summary>
        /// Returns null for an ID with no reward row.
        /// </summary>
        public SubScriptionProductItem GetSubItemData(int SubID)
        {
            SubScriptionProductItem data = null;

            _subdata.TryGetValue(SubID, out data);

            return data;
        }
        public List<ShopProductData> ProductList()
        {
            List<ShopProductData> first_scriptpack = new List<ShopProductData>();
            try
            {
                // Only products whose used flag is set become entries. Each gets price 0, no sale
                // and a fixed expireddate.
                foreach (var item in items)
                {
                    if (item.Value.used)
                    {
                        first_scriptpack.Add(new ShopProductData() { productId = item.Value.productID, order = item.Value.OrderNo, sale = false, price = 0, expireddate = new System.DateTime(2018, 05, 09) });
                    }
                }

                // Sorts by OrderNo, then renumbers order from 1 so gaps disappear: OrderNo 30, 10
                // and 20 become orders 3, 1 and 2 on the same products. List.Sort is unstable, so
                // products with equal OrderNo can come out in either order.
                first_scriptpack.Sort((o1, o2) => o1.order.CompareTo(o2.order));

                for (int i = 0; i < first_scriptpack.Count; i++)
                    first_scriptpack[i].order = i + 1;

                return first_scriptpack;
            }
            catch (System.Exception)
            {
                return null;
            }

        }


    }
}
