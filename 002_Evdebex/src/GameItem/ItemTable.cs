/*
 * Indexes general game item info from its XML container by item ID, for lookups through the shared
 * table base.
 */
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class ItemTable : BaseTable<int, GameItemInfo, ItemContainer, ItemTable>
    {
        /// <summary>
        /// Build stops at the first null entry or repeated item ID, writes the cause to message and
        /// returns false, and rows added before that stay in items. Build itself never clears
        /// items, so any ID already present, whether from this file or from an earlier build, fails
        /// as a duplicate.
        /// </summary>
        protected override bool Build(ref string message, ItemContainer container, bool checkValidity)
        {
            for (int i = 0; i < container.items.Count; i++)
            {
                GameItemInfo item = container.items[i];

                if(item == null )
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: GameItemInfo is Null]\n");
                    return false;
                }


                if (!items.ContainsKey(item.itemID))
                    items.Add(item.itemID, item);
                else
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format(string.Format("  [Cause: Duplicate Item ID : {0}]\n", item.itemID));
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
