/*
 * Maps an inventory item row onto the GameItem base and adds columns 3 to 5: item value, purchase
 * time and expiry time.
 */
using System;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
    [DatabaseResult]
    public class InventoryItem : GameItem
    {
        [DatabaseColumn(3)]
        [JsonAttrib(Name = "ITEM_VALUE")]
        public int ItemValue { get; set; }

        
        [DatabaseColumn(4)]
        public DateTime PurchasedDateTime { get; set; } = new DateTime();


        [DatabaseColumn(5)]
        [JsonAttrib(Name = "EXPIRE_DATE_TIME")]
        public DateTime ExpireDateTime { get; set; } = new DateTime();
                

        [JsonAttrib(Name = "PURCHASED_DATETIME")]
        public Int64 PurchasedDateTimeTicks { get { return PurchasedDateTime.Year > 1 ? PurchasedDateTime.Ticks : 0; } }

    }
}
