/*
 * Result row for one gacha reward entry: the item id, amount and type, plus two probability
 * weights.
 */
namespace Evdebex.Gacha
{
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class GachaItemSaleInfo
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "REWARD_ITEM_ID")]
        public int GameItemID { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "REWARD_AMOUNT")]
        public int GameItemAmount { get; set; }

        /// <summary>
        /// The getter turns null into an empty string, so GameItemType never returns null, even if
        /// the column was null or the property was never set.
        /// </summary>
        private string _gameItemType;
        [DatabaseColumn(3)]
        [JsonAttrib(Name = "REWARD_TYPE")]
        public string GameItemType { get { return _gameItemType ?? ""; } set { _gameItemType = value; } }

        /// <summary>
        /// The two weights carry no JsonAttrib name, unlike the other three members.
        /// </summary>
        [DatabaseColumn(4)]
        public int ProbWeight { get; set; }

        [DatabaseColumn(5)]
        public int BonusProbWeight { get; set; }
    }
}
