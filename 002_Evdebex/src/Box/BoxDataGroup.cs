/*
 * One item row of a box pool. Rows sharing GroupID form a pool, and RateGroup picks a sub-pool.
 * Rate is the row's weight, and ItemID, ItemKind and Value become the granted reward.
 */
using System.Xml.Serialization;

namespace Evdebex.Box
{
    public class BoxDataGroup
    {
        [XmlAttribute("GroupID")]
        public int GroupID { get; set; }

        [XmlAttribute("RateGroup")]
        public int RateGroup { get; set; }

        [XmlAttribute("Rate")]
        public int Rate { get; set; }

        [XmlAttribute("Value")]
        public int Value { get; set; }

        [XmlAttribute("ItemID")]
        public int ItemID { get; set; }

        [XmlAttribute("ItemKind")]
        public string ItemKind { get; set; }
    }
}
