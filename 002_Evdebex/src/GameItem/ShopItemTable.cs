/*
 * Indexes shop item data from its XML container by product ID, for lookups through the shared
 * table base.
 */
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class ShopItemTable : BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>
    {
        /// <summary>
        /// Build stops at the first null entry or repeated product ID, writes the cause to message
        /// and returns false, and rows added before that stay in items. Build itself never clears
        /// items, so any ID already present, whether from this file or from an earlier build, fails
        /// as a duplicate.
        /// </summary>
        protected override bool Build(ref string message, ShopItemContainer container, bool checkValidity)
        {
            for (int i = 0; i < container.items.Count; i++)
            {
                ShopItemData item = container.items[i];

                if (item == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: ShopItemData is Null]\n");
                    return false;
                }


                if (!items.ContainsKey(item.productID))
                    items.Add(item.productID, item);
                else
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format(string.Format("  [Cause: Duplicate Product ID : {0}]\n", item.productID));
                    return false;
                }
            }

            return true;
        }

        public override void Release()
        {
            if (items != null)
            {
                items.Clear();
            }
        }
    }
}
