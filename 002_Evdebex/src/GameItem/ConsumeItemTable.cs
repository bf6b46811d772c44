/*
 * Loads consume-item rows into the keyed item store. While loading, it remembers the item ID for
 * each of four special consume types, so callers can fetch those IDs without searching. Build must
 * run before the four getters mean anything, and each getter returns 0 until a row of its type has
 * been loaded. Release empties the store but leaves the remembered IDs as they were.
 */
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class ConsumeItemTable : BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>
    {
        /// <summary>
        /// Each of these four IDs holds the last row of its consume type in container order, so if
        /// two rows share a type, the later one wins.
        /// </summary>
        private int OCointIdx = new int();
        private int GiftReceitIdx = new int();
        private int ImmediateRecoveryIdx = new int();
        private int KOutCoinIdx;

        /// <summary>
        /// Walks the rows in order and stops at the first null or repeated item ID, appending the
        /// file name and cause to message and returning false. Rows added before that point stay in
        /// Items.
        /// </summary>
        protected override bool Build(ref string message, ConsumeItemContainer container, bool checkValidity)
        {
            for (var i = 0; i < container.items.Count; ++i)
            {
                var info = container.items[i];
                if (info == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: ConsumeItemData is Null]\n");
                    return false;
                }

                if (!Items.ContainsKey(info.itemID))
                {
                    Items.Add(info.itemID, info);

                    if (ConsumeType.ADD_OPTIONCOIN == info.consumeType)
                    {
                        this.OCointIdx = info.itemID;
                    }

                    if (ConsumeType.ADD_GIFTRECEIPT == info.consumeType)
                    {
                        this.GiftReceitIdx = info.itemID;
                    }

                    if (ConsumeType.IMMEDIATELY_RECOVERY_HP == info.consumeType)
                    {
                        this.ImmediateRecoveryIdx = info.itemID;
                    }

                    if (ConsumeType.KOUT_COIN == info.consumeType)
                        this.KOutCoinIdx = info.itemID;
                }
                else
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format(string.Format("  [Cause: Duplicate Item ID : {0}]\n", info.itemID));
                    return false;
                }
            }

            return true;
        }

        public int GetOCointItemID()
        {
            return this.OCointIdx;
        }

        public int GetGiftReceitItemID()
        {
            return this.GiftReceitIdx;
        }

        public int GetImmediateRecoveryItemID()
        {
            return this.ImmediateRecoveryIdx;
        }

        /// <summary>The knockout-mode coin (KCoin), held as an inventory item.</summary>
        public int GetKOutCoinItemID()
        {
            return this.KOutCoinIdx;
        }

        public override void Release()
        {
            if (null != Items)
            {
                Items.Clear();
            }
        }
    }
}
