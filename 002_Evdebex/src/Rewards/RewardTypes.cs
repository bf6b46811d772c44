/*
 * Defines the one-letter codes that tag each kind of reward, and the XML row type for a package
 * entry, which turns its type, ID and amount into a RewardItem on demand.
 */
namespace Evdebex.Rewards
{
    using System.Xml.Serialization;
    using Evdebex.Database;

    public static class RewardTypes
    {
        /// <summary>
        /// Every code is a distinct single letter, so values can be compared directly.
        /// </summary>
        public const string REWARD_ITEM = "I";
        public const string REWARD_GOLD = "G";
        public const string REWARD_CASH = "C";
        public const string REWARD_AP = "A";
        public const string REWARD_NONE = "N";
        public const string REWARD_TP = "X";
        public const string REWARD_COACH = "H";
        public const string REWARD_SKILL = "S";
        public const string REWARD_GACHA_TICKET = "T";
        public const string REWARD_GACHA_MAIL = "P";
        public const string REWARD_FRIEND_POINT = "Z";
        public const string REWARD_SURVIVAL_MATCH_AP = "R";
        public const string REWARD_SPIRIT_GOLD = "K";
        public const string REWARD_RANKER_MATCH_POINT = "Q";
        public const string REWARD_GLOVE_CHOICE = "W";
        public const string REWARD_GLOVE_OPTION_CHANGE = "U";
        public const string REWARD_STAT_LEVEL_UP = "L";
        public const string REWARD_VIP = "V";
        public const string REWARD_BOX = "E";
        public const string REWARD_SCOIN = "B";
        public const string REWARD_BEGINNER_SUPERRICH = "M";
        public const string REWARD_STAFF = "F";

        /// <summary>
        /// A null-safe, case-sensitive ordinal comparison: "C" is cash, while "c" and null are not.
        /// </summary>
        public static bool IsCash(string type)
        {
            return type != null && type.Equals(REWARD_CASH);
        }
    }

    public class PackageItemData
    {
        /// <summary>
        /// Rows sharing a PackageID form one package in RewardTable.
        /// </summary>
        [XmlAttribute("PackageID")]
        [DatabaseUsing]
        public int PackageID { get; set; }

        [XmlAttribute("RewardID")]
        [DatabaseUsing]
        public int RewardID { get; set; }

        [XmlAttribute("RewardType")]
        [DatabaseUsing]
        public string RewardType { get; set; }

        [XmlAttribute("RewardValue")]
        [DatabaseUsing]
        public int RewardValue { get; set; }

        [XmlAttribute("Desc")]
        [DatabaseUsing]
        public string Desc { get; set; }

        RewardItem _reward;

        /// <summary>
        /// Built on first access and cached. Later edits to RewardID, RewardType or RewardValue are
        /// not reflected, and every caller gets the same instance, including the package lists
        /// RewardTable builds.
        /// </summary>
        public RewardItem RewardItem
        {
            get
            {
                if (_reward == null)
                {
                    _reward = new RewardItem
                    {
                        ID = RewardID,
                        TYPE = RewardType,
                        VALUE = RewardValue
                    };
                }

                return _reward;
            }
        }
    }
}
