/*
 * Loads staff shop products keyed by product ID, plus a second static map of staff entries keyed
 * by StaffID, and offers lookups on both. Build stops at the first duplicate product ID with a
 * failure message.
 */
namespace Evdebex.Shop
{
    using System.Collections.Generic;
    using System.Linq;
    using Evdebex.Xml;

    public class StaffProductTable : BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>
    {
        /// <summary>
        /// Static, so one map is shared by every instance. Build adds to it without clearing, so
        /// Release has to run before a rebuild or Add throws on a StaffID already present.
        /// </summary>
        static Dictionary<int, StaffProductItem> _subdata = new Dictionary<int, StaffProductItem>();

        protected override bool Build(ref string message, StaffProductContainer container, bool checkValidity)
        {
            foreach (var item in container.items)
            {
                // Rows added before the duplicate stay in items when Build returns false.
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
            foreach (var item in container.sitems)
            {
                // A repeated StaffID throws from Add here, outside the try used by the product
                // loop.
                _subdata.Add(item.StaffID, item);
            }
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
            _subdata.Clear();
        }

        public StaffProductData GetStaffPurchaseData(int id)
        {
            StaffProductData data = null;
            if (items != null)
                items.TryGetValue(id, out data);
            return data;
        }
        public StaffProductItem GetStaffData(int id)
        {
            StaffProductItem data = null;
            if (_subdata != null)
                _subdata.TryGetValue(id, out data);
            return data;
        }
        public List<StaffProductItem> GetStaffItemList()
        {
            // Returns a copy, so callers can change the list without touching the map.
            List<StaffProductItem> list = new List<StaffProductItem>(_subdata.Values);
            return list;
        }

        public List<StaffProductData> GetAllStaffProduct(int staffId)
        {
            var ret = new List<StaffProductData>();
            // Linear scan over all products; an unknown staffId gives an empty list, never null.
            foreach (var item in items.Values)
            {
                if (staffId == item.StaffID)
                    ret.Add(item);
            }
            return ret;
        }
    }
}
