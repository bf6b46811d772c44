/*
 * Builds and queries the in-app product table, keyed by a product ID and product number pair.
 * Build rejects duplicate keys and package products whose package ID has no entry in the reward
 * table. The queries filter entries by tab index, sales type or key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;
using Evdebex.Rewards;

namespace Evdebex.GameItem
{
	public class InAppItemTable : BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>
	{
		protected override bool Build(ref string message, InAppItemContainer container, bool checkValidity)
		{
			foreach (InAppItemData item in container.items)
			{
				// The same product ID may appear several times as long as each has a different
				// product number.
				KeyValuePair<string, int> key = new KeyValuePair<string, int>(item.productID, item.productNo);
				if (items.ContainsKey(key))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: productID:{0} is Duplicate!]\n", item.productID);
					return false;
				}
				// The reward table is consulted only for package goods, so it must already be
				// built for those entries to pass.
				if (item.GoodsType == eIAPGoodsType.PACKAGE_ITEM)
				if (null == RewardTable.Instance.GetPackageItem(item.PackageId))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: packageItem is not packageId:{0}, productID:{1} is Duplicate!]\n", item.PackageId, item.productID);
					return false;
				}
				items.Add(key, item);
			}
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public List<InAppItemData> GetItems(short tabIndex)
		{
			List<InAppItemData> tables = new List<InAppItemData>();
			foreach (InAppItemData item in items.Values)
			{
				if (item.tabIndex == tabIndex)
				{
					tables.Add(item);
				}
			}
			return tables;
		}

        public List<InAppItemData> GetItems(short tabIndex, SalesType sales)
        {
            List<InAppItemData> tables = new List<InAppItemData>();
            foreach (InAppItemData item in items.Values)
            {
                if (item.tabIndex == tabIndex && item.salesType == sales)
                {
                    tables.Add(item);
                }
            }
            return tables;
        }

		public InAppItemData GetItemData(string productId, int productNo)
		{
			// Linear scan matching both key parts, instead of a direct dictionary lookup.
			foreach (var item in Items)
			{
				if(item.Key.Key == productId)
				if (item.Key.Value == productNo)
				{
					return item.Value;
				}
			}
			return null;
		}

		public override void Release()
		{
			items.Clear();
		}
	}
}
