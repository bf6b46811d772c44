/*
 * Describes one shop product row with ten properties, each tagged with a DatabaseColumn position
 * and a JSON key name. The properties cover the product and item IDs, group, price type and
 * amount, item count, level range, product type code and use-allowed time.
 */
using Evdebex.Database;

namespace Evdebex.GameItem
{
    [DatabaseResult()]
    public class GameShopProduct
    {
        /// <summary>
        /// Column positions run from 1 to 10 in declaration order, and each JSON key is the
        /// upper-case form of the field's name.
        /// </summary>
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "PRODUCT_ID")]
        public virtual int ProductID { get; set; }

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "ITEM_ID")]
        public virtual int ItemID { get; set; }

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "PRODUCT_GROUP")]
        public virtual int ProductGroup { get; set; }

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "PRICE_TYPE")]
        public virtual string PriceType { get; set; }

        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "PRICE_AMOUNT")]
        public virtual int PriceAmount { get; set; }

        [DatabaseColumn(6)]
        [TelteRex.LitJson.JsonAttrib(Name = "ITEM_COUNT")]
        public virtual int ItemCount { get; set; }

        /// <summary>
        /// The two buy-level bounds are short, unlike the other numeric columns.
        /// </summary>
        [DatabaseColumn(7)]
        [TelteRex.LitJson.JsonAttrib(Name = "CAN_BUY_MIN_LEVEL")]
        public virtual short CanBuyMinLevel { get; set; }


        [DatabaseColumn(8)]
        [TelteRex.LitJson.JsonAttrib(Name = "CAN_BUY_MAX_LEVEL")]
        public virtual short CanBuyMaxLevel { get; set; }

        [DatabaseColumn(9)]
        [TelteRex.LitJson.JsonAttrib(Name = "PRODUCT_TYPE")]
        public virtual string ProductTypeDBCode { get; set; }

        [DatabaseColumn(10)]
        [TelteRex.LitJson.JsonAttrib(Name = "USE_ALLOWED_TIME")]
        public virtual long UseAllowedTime { get; set; }


    }
}
