using System.Xml.Serialization;
using Evdebex.GameItem;
using Evdebex.Xml;

namespace Evdebex.GearSet
{
    /// <summary>
    /// ギアセットオプションデータ
    /// </summary>
    public class GearSetOptionData
    {
        /// <summary>
        /// セットID
        /// </summary>
        [XmlAttribute("Set")]
        public int SetId;

        /// <summary>
        /// レアリティ
        /// </summary>
        [XmlAttribute("Rarity")]
        public int Rarity;

        /// <summary>
        /// オプションID
        /// </summary>
        [XmlAttribute("Option")]
        public int OptionId;
    }
}
