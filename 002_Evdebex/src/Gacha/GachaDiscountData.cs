/*
 * Result row giving, for one gacha index, a sales count and the date its discount expires.
 */
namespace Evdebex.Gacha
{
    using TelteRex.LitJson;
    using Evdebex.Database;
    using System;

    [DatabaseResult]
    public class GachaDiscountData
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "GachaIdx")]
        public int GachaIdx { get; set; }

        /// <summary>
        /// SalesCount is a short here, while GachaPriceItem keeps its SalesCount as a byte.
        /// </summary>
        [DatabaseColumn(2)]
        [JsonAttrib(Name = "SalesCount")]
        public short SalesCount { get; set; }

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "DiscountExpireDate")]
        public DateTime DiscountExpireDate { get; set; }
    }
}
