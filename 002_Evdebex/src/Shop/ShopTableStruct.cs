/*
 * Loads shop product rows from XML into keyed tables and turns them into sorted, renumbered
 * ShopProductData lists for display. Each table pairs an XmlRoot container, whose list the
 * serializer fills, with a BaseTable subclass. Its Build copies that list into a dictionary and,
 * on a duplicate key, fails and appends a reason to the shared message; its Release empties the
 * dictionary. Box and cash products are keyed by productID, and costume products by itemId with a
 * second static lookup by productId. The CRM option table groups SelectCRM rows by CRMGroup and
 * keys EventCRM rows by CRMGroup.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.Shop
{
    [XmlRoot("BoxProductTable")]
    [Evdebex.Xml.XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class BoxProductContainer
    {
        /// <summary>
        /// The serializer fills this list from the Data children of the BoxProduct element, and
        /// Build reads it as-is.
        /// </summary>
        [XmlArray("BoxProduct"), XmlArrayItem("Data", typeof(BoxProductData))]
        public List<BoxProductData> items { get; set; }
    }

    /// <summary>
    /// A purchasable box row. Its contents are not listed in the row but resolved by BoxID through
    /// the box table.
    /// </summary>
    public class BoxProductData : ShopBaseData
    {
        /// <summary>
        /// Fixed per class, so every row of this table reports the box category whatever the XML
        /// holds.
        /// </summary>
        public override ShopCategory category { get { return ShopCategory.BOX; } }

        /// <summary>
        /// Asks the box table for the items of this row's boxID and turns the result into an array.
        /// </summary>
        public override int[] GetContainedItems()
        {
            return Box.BoxTable.Instance.GetBoxItems(boxID).ToArray();
        }
        [System.Xml.Serialization.XmlAttribute("BoxID")] public int boxID { get; set; }
        [System.Xml.Serialization.XmlAttribute("OrderNo")] public int orderNo { get; set; }
        /// <summary>
        /// ProductList compares this against the requested tier, so a row is listed only in the
        /// shop for its own tier.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("BuyTier")] public int buyTier { get; set; }
        [System.Xml.Serialization.XmlAttribute("Name")] public string name { get; set; }
        [System.Xml.Serialization.XmlAttribute("SubDesc")]public string subDesc { get; set; }
        [System.Xml.Serialization.XmlAttribute("Icon")] public string icon { get; set; }
        [System.Xml.Serialization.XmlAttribute("BG")] public string bg { get; set; }
        [System.Xml.Serialization.XmlAttribute("Notice")] public string notice { get; set; }
        [System.Xml.Serialization.XmlAttribute("BoxOdds")] public string BoxOdds { get; set; }
    }

    public class BoxProductTable : BaseTable<int, BoxProductData, BoxProductContainer, BoxProductTable>
    {

        /// <summary>
        /// Walks the deserialized rows in file order and keys each by productID; checkValidity is
        /// not read here. On the first duplicate productID it appends the file name and the
        /// offending id to message and returns false, stopping the walk. Example: rows with ids 10,
        /// 11, 10 add 10 and 11, then fail on the second 10.
        /// </summary>
        protected override bool Build(ref string message, BoxProductContainer container, bool checkValidity)
        {
            foreach (BoxProductData item in container.items)
            {
                if (items.ContainsKey(item.productID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: id:{0} is Duplicate!]\n", item.productID);
                    return false;
                }

                // The ContainsKey check already rejects duplicates. This catch turns any other
                // exception from Add into the same two-line message instead of letting it escape.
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

            // The count reported is the dictionary size after every row has been added.
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Only empties the dictionary. Build must run again before ProductList returns anything.
        /// </summary>
        public override void Release()
        {
            items.Clear();
        }

        /// <summary>
        /// Builds a fresh list for one tier. Each row whose used flag is true and whose buyTier
        /// equals nTier becomes a new ShopProductData carrying its productID and orderNo, with sale
        /// off and price 0.
        /// </summary>
        public List<ShopProductData> ProductList(int nTier)
        {
            try
            {
                List<ShopProductData> shoplist = new List<ShopProductData>();
                foreach (KeyValuePair<int, BoxProductData> item in items)
                {
                    if (item.Value.used == true && item.Value.buyTier == nTier)
                        shoplist.Add(new ShopProductData() { productId = item.Value.productID, order = item.Value.orderNo, sale = false, price = 0, expireddate = new System.DateTime(2018, 5, 9) });
                }

                //정렬하여 넘김
                shoplist.Sort((ShopProductData o1, ShopProductData o2) => { return o1.order.CompareTo(o2.order); });
                // After sorting by orderNo, each order is replaced by its 1-based position, so
                // gaps close up: orderNo 30, 10, 20 sort to 10, 20, 30 and become 1, 2, 3. Rows
                // with equal orderNo can come out in either order, since List.Sort is not stable.
                // Only the new ShopProductData objects are renumbered; the table's orderNo values
                // stay as loaded.
                for (int i = 0; i < shoplist.Count; i++) shoplist[i].order = i + 1;



                return shoplist;
            }
            catch (System.Exception)
            {
                // Any exception while building or sorting yields null rather than a partial list,
                // so callers must handle null as well as an empty list.
                return null;
            }
        }
    }

    [XmlRoot("CashProductTable")]
    [Evdebex.Xml.XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class CashProductContainer
    {
        [XmlArray("CashProduct"), XmlArrayItem("Data", typeof(CashProductData))]
        public List<CashProductData> items { get; set; }
    }

    /// <summary>
    /// Cash product row. Unlike box rows it has no tier, so every used row appears in one list.
    /// </summary>
    public class CashProductData : ShopBaseData
    {
        [System.Xml.Serialization.XmlAttribute("OrderNo")]
        public int orderNo { get; set; }
        [System.Xml.Serialization.XmlAttribute("ItemCount")]
        public int ItemCount { get; set; }
        [System.Xml.Serialization.XmlAttribute("Image")]
        public string Image { get; set; }
        [System.Xml.Serialization.XmlAttribute("Icon")]
        public string icon { get; set; }
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string name { get; set; }
        [System.Xml.Serialization.XmlAttribute("SubDesc")]
        public string subDesc { get; set; }
        [System.Xml.Serialization.XmlAttribute("BG")]
        public string bg { get; set; }
        [System.Xml.Serialization.XmlAttribute("Notice")]
        public string notice { get; set; }

        public override ShopCategory category { get { return ShopCategory.CASH; } }
    }

    public class CashProductTable : BaseTable<int, CashProductData, CashProductContainer, CashProductTable>
    {

        /// <summary>
        /// Same build rules as the box table: rows are keyed by productID, and the first duplicate
        /// or failed Add stops the walk with false and a message.
        /// </summary>
        protected override bool Build(ref string message, CashProductContainer container, bool checkValidity)
        {
            foreach (CashProductData item in container.items)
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
        /// Lists every used cash row with no tier filter, sorted by orderNo and renumbered from 1.
        /// Returns null if anything throws.
        /// </summary>
        public List<ShopProductData> ProductList()
        {
            try
            {
                List<ShopProductData> shoplist = new List<ShopProductData>();
                foreach (KeyValuePair<int, CashProductData> item in items)
                {
                    if (item.Value.used == true)
                        shoplist.Add(new ShopProductData() { productId = item.Value.productID, order = item.Value.orderNo, sale = false, price = 0, expireddate = new System.DateTime(2018, 5, 9) });
                }

                //정렬하여 넘김
                shoplist.Sort((ShopProductData o1, ShopProductData o2) => { return o1.order.CompareTo(o2.order); });
                for (int i = 0; i < shoplist.Count; i++) shoplist[i].order = i + 1;



                return shoplist;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }

    [XmlRoot("CostumeProductTable")]
    [Evdebex.Xml.XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class CostumeProductContainer
    {
        [XmlArray("CostumeProduct"), XmlArrayItem("Data", typeof(CostumeProductData))]
        public List<CostumeProductData> items { get; set; }
    }

    public class CostumeProductTable : BaseTable<int, CostumeProductData, CostumeProductContainer, CostumeProductTable>
    {
        /// <summary>
        /// Static, so one lookup is shared by all instances and lasts until Release clears it.
        /// Keyed by productId, it keeps the first costume row seen for each productId. Later rows
        /// with the same productId are still stored in items under their itemId but are not
        /// reachable through this lookup.
        /// </summary>
        private static Dictionary<int, CostumeProductData> crmConditionTabTable = new Dictionary<int, CostumeProductData>();

        /// <summary>
        /// Unlike the other tables, this one keys items by itemId, so several rows may share a
        /// productId while each itemId must be unique. The productId lookup is filled in the same
        /// pass, before each Add.
        /// </summary>
        protected override bool Build(ref string message, CostumeProductContainer container, bool checkValidity)
        {
            foreach (CostumeProductData item in container.items)
            {
                if (items.ContainsKey(item.itemId))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: id:{0} is Duplicate!]\n", item.itemId);
                    return false;
                }

                if (!crmConditionTabTable.ContainsKey(item.productId))
                {
                    crmConditionTabTable.Add(item.productId, item);
                }

                try
                {
                    items.Add(item.itemId, item);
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

        /// <summary>
        /// Resolves a productId to the first costume row registered for it during Build. Returns
        /// null if none was seen or Release has run.
        /// </summary>
        public CostumeProductData GetCostumeProduct(int productid)
        {
            CostumeProductData product = null;

            crmConditionTabTable.TryGetValue(productid, out product);

            return product;
        }

        /// <summary>
        /// Comparison over item ids that orders them by their rows' orderNo, suited to
        /// List&lt;int&gt;.Sort. It scans the loaded rows of the shared Items until both ids are
        /// found, so each call costs up to one pass over the table. Example: orderNo 5 for itemId1
        /// and 3 for itemId2 gives a positive result, placing itemId1 after itemId2.
        /// </summary>
        public int CostumeSort(int itemId1, int itemId2)
        {
            CostumeProductData product1 = null;
            CostumeProductData product2 = null;

            foreach (CostumeProductData data in CostumeProductTable.Items.Values)
            {
                if (product1 == null)
                {
                    if (data.itemId == itemId1)
                        product1 = data;
                }
                if (product2 == null)
                {
                    if (data.itemId == itemId2)
                        product2 = data;
                }

                if (product1 != null && product2 != null)
                    break;
            }

            // If either id has no costume row, the two compare as equal, leaving their relative
            // position to the sort.
            if (product1 == null || product2 == null)
                return 0;

            else
                return product1.orderNo.CompareTo(product2.orderNo);
        }

        /// <summary>
        /// Clears both the per-itemId table and the shared productId lookup.
        /// </summary>
        public override void Release()
        {
            items.Clear();

            if (crmConditionTabTable != null && crmConditionTabTable.Count > 0)
                crmConditionTabTable.Clear();
        }
    }

    [XmlRoot("CRMOptionTable")]
    [Evdebex.Xml.XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class CRMOptionContainer
    {
        /// <summary>
        /// SelectCRM and EventCRM rows come from two sibling arrays under the same root, each
        /// deserialized into its own list.
        /// </summary>
        [XmlArray("SelectCRM"), XmlArrayItem("Data", typeof(SelectCRMOptionData))]
        public List<SelectCRMOptionData> sitems { get; set; }

        [XmlArray("EventCRM"), XmlArrayItem("Data", typeof(EventCRMOptionData))]
        public List<EventCRMOptionData> eitems { get; set; }
    }

    /// <summary>
    /// A selectable option row. Several may share a CRMGroup, and GetSelectCRMData returns them
    /// together.
    /// </summary>
    public class SelectCRMOptionData
    {
        [System.Xml.Serialization.XmlAttribute("CRMGroup")]
        public int CRMGroup { get; set; }
        [System.Xml.Serialization.XmlAttribute("RollUpImage")]
        public string RollUpImage { get; set; }
        [System.Xml.Serialization.XmlAttribute("Image")]
        public string Image { get; set; }
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlAttribute("Desc")]
        public string Desc { get; set; }
        [System.Xml.Serialization.XmlAttribute("PackageID")]
        public int PackageID { get; set; }


    }

    /// <summary>
    /// An event option row; Build allows only one per CRMGroup.
    /// </summary>
    public class EventCRMOptionData
    {
        [System.Xml.Serialization.XmlAttribute("CRMGroup")]
        public int CRMGroup { get; set; }
        [System.Xml.Serialization.XmlAttribute("RollUpImage")]
        public string RollUpImage { get; set; }
        [System.Xml.Serialization.XmlAttribute("Image")]
        public string Image { get; set; }
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlAttribute("Desc")]
        public string Desc { get; set; }
    }

    public class CRMOptionTable : BaseTable<int, SelectCRMOptionData, CRMOptionContainer, CRMOptionTable>
    {
        /// <summary>
        /// Maps each CRMGroup to the list of its SelectCRM rows in file order. Being static, it is
        /// shared by all instances, and within this class only Release empties it.
        /// </summary>
        private static Dictionary<int, List<SelectCRMOptionData>> _Soptions = new Dictionary<int, List<SelectCRMOptionData>>();
        /// <summary>
        /// Holds one EventCRM row per CRMGroup; it is an instance field, unlike the select options.
        /// </summary>
        private Dictionary<int, EventCRMOptionData> _Eoptions = new Dictionary<int, EventCRMOptionData>();

        /// <summary>
        /// Select rows are grouped without any duplicate check, so any number may share a group.
        /// Event rows must have distinct CRMGroup values, and the first repeat stops the build with
        /// false. Example: select rows in groups 1, 1, 2 give group 1 two entries and group 2 one.
        /// </summary>
        protected override bool Build(ref string message, CRMOptionContainer container, bool checkValidity)
        {
            foreach (SelectCRMOptionData item in container.sitems)
            {
                if (_Soptions.ContainsKey(item.CRMGroup))
                {
                    _Soptions[item.CRMGroup].Add(item);
                }
                else
                {
                    // The first row of a new group creates its list, then the row is appended like
                    // any later one.
                    _Soptions.Add(item.CRMGroup, new List<SelectCRMOptionData>());
                    _Soptions[item.CRMGroup].Add(item);
                }
            }

            foreach (EventCRMOptionData item in container.eitems)
            {
                if(_Eoptions.ContainsKey(item.CRMGroup))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: id:{0} is Duplicate!]\n", item.CRMGroup);
                    return false;
                }

                try
                {
                    _Eoptions.Add(item.CRMGroup, item);
                }
                catch(System.Exception e)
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

            if (_Soptions != null)
                _Soptions.Clear();
            if (_Eoptions != null)
                _Eoptions.Clear();
        }

        /// <summary>
        /// Returns the stored list itself, so changes the caller makes show up in the table.
        /// Returns null when the group is unknown.
        /// </summary>
        public List<SelectCRMOptionData> GetSelectCRMData(int groupID)  //용사-마법사 와 같은 옵션 그룹
        {
            List<SelectCRMOptionData> value = null;

            if(_Soptions.ContainsKey(groupID))
            {
                _Soptions.TryGetValue(groupID, out value);
            }

            return value;
        }
    }
}
