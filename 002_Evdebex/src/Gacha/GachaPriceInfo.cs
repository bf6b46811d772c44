/*
 * Result row describing a gacha price: the price type and item, the remaining and required
 * amounts, and a remaining bonus amount. A sales index sits outside the column set.
 */
namespace Evdebex.Gacha
{
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class GachaPriceInfo
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "PriceType")]
        public string PriceType { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "PriceItemID")]
        public int PriceItemID { get; set; }

        /// <summary>
        /// RemainPriceAmount is a long while PriceAmount and RemailBonusPriceAmt are ints, so only
        /// the remaining amount can go beyond int range.
        /// </summary>
        [DatabaseColumn(3)]
        [JsonAttrib(Name = "RemainPriceAmount")]
        public long RemainPriceAmount { get; set; }

        [DatabaseColumn(4)]
        [JsonAttrib(Name = "PriceAmount")]
        public int PriceAmount { get; set; }

        [DatabaseColumn(5)]
        [JsonAttrib(Name = "RemailBonusPriceAmt")]
        public int RemailBonusPriceAmt { get; set; }

        /// <summary>
        /// GachaSalesIdx has no DatabaseColumn, so it is not filled from the row's columns and
        /// stays 0 unless assigned.
        /// </summary>
        [JsonAttrib(Name = "GachaSalesIdx")]
        public int GachaSalesIdx { get; set; }
    }
}
