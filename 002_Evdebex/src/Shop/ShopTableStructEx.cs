/*
 * Adds two more shop tables loaded from XML the same way. Costume boxes mirror the plain box
 * products with their own root and category and are listed by buy tier. CRM product rows keep
 * their start and end times as text, parsed on each read, and parse their comma-separated package
 * ids once into a cached list.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.Database;

namespace Evdebex.Shop
{
    [System.Xml.Serialization.XmlRoot("CostumeBoxProductTable")]
    [Evdebex.Xml.XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class CostumeBoxProductContainer
    {
        /// <summary>
        /// Filled by the serializer from the Data children of CostumeBoxProduct.
        /// </summary>
        [XmlArray("CostumeBoxProduct"), XmlArrayItem("Data", typeof(CostumeBoxProductData))]
        public List<CostumeBoxProductData> items { get; set; }
    }

    public class CostumeBoxProductData : ShopBaseData
    {
        /// <summary>
        /// Fixed to the costume box category, the only difference in behavior from BoxProductData.
        /// </summary>
        public override ShopCategory category { get { return ShopCategory.COSTUMEBOX; } }

        /// <summary>
        /// Contents come from the box table by boxID, as for plain boxes, so a costume box and a
        /// box with the same boxID list the same items.
        /// </summary>
        public override int[] GetContainedItems()
        {
            return Box.BoxTable.Instance.GetBoxItems(boxID).ToArray();
        }
        [System.Xml.Serialization.XmlAttribute("BoxID")] public int boxID { get; set; }
        [System.Xml.Serialization.XmlAttribute("OrderNo")] public int orderNo { get; set; }
        [System.Xml.Serialization.XmlAttribute("BuyTier")] public int buyTier { get; set; }
        [System.Xml.Serialization.XmlAttribute("Name")] public string name { get; set; }
        [System.Xml.Serialization.XmlAttribute("SubDesc")]public string subDesc { get; set; }
        [System.Xml.Serialization.XmlAttribute("Icon")] public string icon { get; set; }
        [System.Xml.Serialization.XmlAttribute("BG")] public string bg { get; set; }
        [System.Xml.Serialization.XmlAttribute("Notice")] public string notice { get; set; }
        [System.Xml.Serialization.XmlAttribute("BoxOdds")] public string BoxOdds { get; set; }
    }

    public class CostumeBoxProductTable : BaseTable<int, CostumeBoxProductData, CostumeBoxProductContainer, CostumeBoxProductTable>
    {

        /// <summary>
        /// Keys rows by productID in file order. The first duplicate, or any exception from Add,
        /// appends the file name and cause to message and returns false.
        /// </summary>
        protected override bool Build(ref string message, CostumeBoxProductContainer container, bool checkValidity)
        {
            foreach (CostumeBoxProductData item in container.items)
            {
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

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
        }

        /// <summary>
        /// Lists used rows of tier nTier as new ShopProductData with sale off and price 0, sorted
        /// by orderNo and renumbered from 1. Returns null on any exception.
        /// </summary>
        public List<ShopProductData> ProductList(int nTier)
        {
            try
            {
                List<ShopProductData> shoplist = new List<ShopProductData>();
                foreach (KeyValuePair<int, CostumeBoxProductData> item in items)
                {
                    if (item.Value.used == true && item.Value.buyTier == nTier)
                        shoplist.Add(new ShopProductData() { productId = item.Value.productID, order = item.Value.orderNo, sale = false, price = 0, expireddate = new System.DateTime(2018, 5, 9) });
                }

                //정렬하여 넘김
                shoplist.Sort((ShopProductData o1, ShopProductData o2) => { return o1.order.CompareTo(o2.order); });
                // Example: tier rows with orderNo 7 and 2 come out in the order 2, 7 and get
                // orders 1 and 2, while the loaded rows keep 7 and 2.
                for (int i = 0; i < shoplist.Count; i++) shoplist[i].order = i + 1;

                return shoplist;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }

    [System.Xml.Serialization.XmlRoot("CRMProductTable")]
    [Evdebex.Xml.XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class CRMProductContainer
    {
        [XmlArray("CRMProduct"), XmlArrayItem("Data", typeof(CRMProductData))]
        public List<CRMProductData> items { get; set; }
    }

    /// <summary>
    /// A CRM shop row that, besides its plain attributes, derives parsed start and end times and a
    /// package id list.
    /// </summary>
    public class CRMProductData : ShopBaseData
    {
        [System.Xml.Serialization.XmlAttribute("InAppID")]
        public string InAppID { get; set; } //앱스토어 인앱상품 Product ID

        [System.Xml.Serialization.XmlAttribute("OrderNo")]
        public int orderNo { get; set; }

        [System.Xml.Serialization.XmlAttribute("CRMTypeTier")]
        public int CRMTypeTier { get; set; }

        [System.Xml.Serialization.XmlAttribute("ActivePopup")]
        public bool ActivePopup { get; set; }

        /// <summary>
        /// XmlSerializer reads this as an enum member name, so the XML value must match a
        /// CRMCategory member or deserialization fails.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CRMType")]
        public CRMCategory CRMType { get; set; }

        [System.Xml.Serialization.XmlAttribute("CRMGroup")]
        public int CRMGroup { get; set; }

        [System.Xml.Serialization.XmlAttribute("RollUpImage")]
        public string Rollupimage { get; set; }

        [System.Xml.Serialization.XmlAttribute("Icon")]
        public string Icon { get; set; }

        [System.Xml.Serialization.XmlAttribute("Image")]
        public string Image { get; set; }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttribute("ProductName")]
        public string ProductName { get; set; }

        [System.Xml.Serialization.XmlAttribute("CRMSubDesc")]
        public string CRMSubDesc { get; set; }

        [System.Xml.Serialization.XmlAttribute("Notice")]
        public string Notice { get; set; }

        [System.Xml.Serialization.XmlAttribute("CRMDesc")]
        public string CRMDesc { get; set; }

        [System.Xml.Serialization.XmlAttribute("ValueLabel")]
        public string ValueLabel { get; set; }

        /// <summary>
        /// Kept as raw text; packageidlist is the parsed form.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("PackageID")]
        public string PackageID { get; set; }

        [System.Xml.Serialization.XmlAttribute("StartTime")]
        public string StartTimestring { get; set; }

        /// <summary>
        /// Parsed from StartTimestring with DateTime.Parse on every read. A missing or malformed
        /// attribute therefore throws here rather than at load time, and the result follows the
        /// current culture's date format.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore][DatabaseUsing]
        public DateTime StartTime { get { return DateTime.Parse(StartTimestring); } }

        [System.Xml.Serialization.XmlAttribute("EndTime")]
        public string EndTimestring { get; set; }

        /// <summary>
        /// Same parsing as StartTime, applied to EndTimestring on each read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore][DatabaseUsing]
        public DateTime EndTime { get { return DateTime.Parse(EndTimestring); } }

        [System.Xml.Serialization.XmlAttribute("SaleTime")]
        public int SaleTime { get; set; }

        [System.Xml.Serialization.XmlAttribute("SaleDay")]
        public int SaleDay { get; set; }

        [System.Xml.Serialization.XmlAttribute("SaleMonth")]
        public int SaleMonth { get; set; }

        [System.Xml.Serialization.XmlAttribute("AddSaleCount")]
        public int AddSaleCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("CRMCountDown")]
        public int CRMCountDown { get; set; }

        [System.Xml.Serialization.XmlAttribute("DiscountItem")]
        public bool DiscountItem { get; set; }

        [System.Xml.Serialization.XmlAttribute("DiscountRate")]
        public int DiscountRate { get; set; }

        [System.Xml.Serialization.XmlAttribute("Alarm")]
        public bool Alarm { get; set; }

        [System.Xml.Serialization.XmlAttribute("ioscheck")]
        public bool ioscheck { get; set; }

        /// <summary>
        /// Cache for packageidlist; null means the ids have not been parsed yet.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private List<int> _packageidlist = null;

        public override ShopCategory category { get { return ShopCategory.CRM; } }

        [System.Xml.Serialization.XmlIgnore]
        public List<int> packageidlist
        {
            // Parses PackageID on first read and returns the same list afterwards, so later
            // changes to PackageID are not reflected. When XmlUtil.IsValidString rejects the text,
            // the list stays empty. Example: "101,102" yields 101 and 102. A non-numeric piece
            // makes int.Parse throw, and because the cache was already created, the partial list
            // is returned on later reads.
            get
            {
                if (_packageidlist == null)
                {
                    _packageidlist = new List<int>();

                    if (XmlUtil.IsValidString(PackageID))
                    {
                        var arr = PackageID.Split(',');
                        if (arr != null)
                        {
                            for (int i = 0; i < arr.Length; i++)
                            {
                                _packageidlist.Add(int.Parse(arr[i]));
                            }
                        }
                    }
                }
                return _packageidlist;
            }

        }

    }
}
