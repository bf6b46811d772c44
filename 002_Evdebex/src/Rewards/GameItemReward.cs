/*
 * Extends a reward with its inventory serial and its purchase and expiry times from database
 * columns, plus an original item ID and value that travel only in JSON.
 */
namespace Evdebex.Rewards
{
    using System;
    using TelteRex.LitJson;
    using Evdebex.Database;
    using Evdebex.Xml;

    [DatabaseResult]
    public class GameItemReward : RewardItem
    {
        [JsonAttrib(Name = "INVENTORY_SN")][DatabaseColumn(10)] public long InventorySN { get; set; }
        [JsonAttrib(Name = "PURCHASE_TIME")][DatabaseColumn(15)] public DateTime PurchaseTime { get; set; }
        [JsonAttrib(Name = "EXPIRE_TIME")][DatabaseColumn(20)] public DateTime ExpireTime { get; set; }

        [JsonAttrib(Name = "ORIGINAL_ITEM_ID")] public int OriginalItemId { get; set; }
        [JsonAttrib(Name = "ORIGINAL_ITEM_VALUE")] public int OriginalItemValue { get; set; }

        /// <summary>
        /// Validity length. For example, bought at 10:00 and expiring three days later at 10:00
        /// gives 3 days; an expiry before the purchase gives a negative span.
        /// </summary>
        public TimeSpan UseAllowedTime
        {
            get { return ExpireTime - PurchaseTime; }
        }
    }
}
