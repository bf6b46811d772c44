/*
 * Result row for one gacha sale entry, read from 16 columns. It covers the identity and display
 * text, the allowed user level range, sales and bonus counts, price details, enable and show
 * switches, and the shop image and box name. Several properties use JSON names that differ from
 * their C# names, so JSON keys cannot be taken from the property names.
 */
namespace Evdebex.Gacha
{
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class GachaPriceItem
    {
        /// <summary>
        /// GachaIdx is written as GachaItemIdx in JSON, and GachaName below as GachaItemName.
        /// </summary>
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "GachaItemIdx")]
        public int GachaIdx { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "GachaItemName")]
        public string GachaName { get; set; }

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "DisplayGameItemText")]
        public string DisplayGameItemText { get; set; }

        [DatabaseColumn(4)]
        [JsonAttrib(Name = "UserMinLevel")]
        public short UserMinLevel { get; set; }

        [DatabaseColumn(5)]
        [JsonAttrib(Name = "UserMaxLevel")]
        public short UserMaxLevel { get; set; }

        /// <summary>
        /// SalesCount and BonusSalesCount are bytes, so these counts run from 0 to 255.
        /// </summary>
        [DatabaseColumn(6)]
        [JsonAttrib(Name = "SalesCount")]
        public byte SalesCount { get; set; }

        [DatabaseColumn(7)]
        [JsonAttrib(Name = "PriceAmount")]
        public int PriceAmount { get; set; }

        [DatabaseColumn(8)]
        [JsonAttrib(Name = "PriceType")]
        public string PriceType { get; set; }

        /// <summary>
        /// PriceId uses the JSON name GachaSalesIdx, the same key that GachaPriceInfo uses for its
        /// own GachaSalesIdx property.
        /// </summary>
        [DatabaseColumn(9)]
        [JsonAttrib(Name = "GachaSalesIdx")]
        public int PriceId { get; set; }

        [DatabaseColumn(10)]
        [JsonAttrib(Name = "PriceItemId")]
        public int PriceItemId { get; set; }

        [DatabaseColumn(11)]
        [JsonAttrib(Name = "IsDiscountSales")]
        public bool IsDiscountSales { get; set; }

        [DatabaseColumn(12)]
        [JsonAttrib(Name = "isEnable")]
        public bool isEnable { get; set; }

        [DatabaseColumn(13)]
        [JsonAttrib(Name = "isShow")]
        public bool isShow { get; set; }

        [DatabaseColumn(14)]
        [JsonAttrib(Name = "BonusSalesCount")]
        public byte BonusSalesCount { get; set; }
        [DatabaseColumn(15)]
        [JsonAttrib(Name = "GachaShopImageUrl")]
        public string GachaShopImageUrl { get; set; }

        /// <summary>
        /// GachaboxName is written as GachaBoxName in JSON, with a capital B.
        /// </summary>
        [DatabaseColumn(16)]
        [JsonAttrib(Name = "GachaBoxName")]
        public string GachaboxName { get; set; }
    }
}
