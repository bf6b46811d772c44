using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    /// <summary>
    /// 固定値のクラス
    /// </summary>
    public class GearOptionFixRate
    {
        /// <summary>
        /// グレード
        /// </summary>
        [XmlAttribute("Grade")]
        public int Grade { get; set; }

        /// <summary>
        /// オプションの値
        /// </summary>
        [XmlAttribute("PixOption")]
        public int PixOption { get; set; }

        /// <summary>
        /// 値段の上昇レート
        /// </summary>
        [XmlAttribute("PriceRate")]
        public double PriceRate { get; set; }

        /// <summary>
        /// オーシンの上昇レート
        /// </summary>
        [XmlAttribute("OCoinRate")]
        public double OCoinRate { get; set; }
    }
}
