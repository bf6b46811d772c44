/*
 * Describes one weighted reward row tied to a level band by ItemID. It is read from XML,
 * serialized to JSON under the listed names, and builds a RewardItem from its own ID, type and
 * value.
 */
using TelteRex.LitJson;
using Evdebex.GameCustomData;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.BlackGoldIncome
{
    public class BlackGoldIncomePriceData
    {
        private RewardItem _reward = null;
        [XmlAttribute("BlackGoldIncomeID")]
        [JsonAttrib(Name = "ITEM_ID")]
        public int ItemID { get; set; }
        [XmlAttribute("RewardWeight")]
        public int RewardWeight { get; set; }
        [XmlAttribute("RewardID")]
        [JsonAttrib(Name = "RewardID")]
        public int RewardID { get; set; }
        [XmlAttribute("RewardType")]
        [JsonAttrib(Name = "REWARD_TYPE")]
        public string RewardType { get; set; }
        [XmlAttribute("RewardValue")]
        [JsonAttrib(Name = "REWARD_GOLD")]
        public int RewardValue { get; set; }
        [XmlAttribute("StringID")]
        [JsonAttrib(Name = "STRING_ID")]
        public string StringID { get; set; }
        public RewardItem Reward
        {
            get
            {
                // Created once on first read and then reused, so later changes to RewardID,
                // RewardType or RewardValue do not reach a Reward that has already been built.
                if(_reward == null)
                {
                    _reward = new RewardItem()
                    {
                        ID = RewardID,
                        TYPE = RewardType,
                        VALUE = RewardValue,
                    };
                }
                return _reward;
            }
        }
    }
}
