using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    /// <summary>
    /// ギアオプション変更のクラス
    /// </summary>
    public class GearOptionChange
    {
        /// <summary>
        /// 選択したギア
        /// </summary>
        [XmlAttribute("OptionChangeID")]
        public int OptionChangeID { get; set; }

        /// <summary>
        /// 解体オーシン
        /// </summary>
        [XmlAttribute("Dismantle_OCoin")]
        public int Dismantle_OCoin { get; set; }

        /// <summary>
        /// オプション値変更用値段
        /// </summary>
        [XmlAttribute("OptionValueChange_OCoinAmount")]
        public int OptionValueChange_OCoinAmount { get; set; }

        /// <summary>
        /// オプション値変更用値段
        /// </summary>
        [XmlAttribute("OptionValueChange_PriceAmount")]
        public int OptionValueChange_PriceAmount { get; set; }

        /// <summary>
        /// オプション値変更用値段の種類
        /// </summary>
        [XmlAttribute("OptionValueChange_PriceType")]
        public string OptionValueChange_PriceType { get; set; }

        /// <summary>
        /// オプション変更用値段
        /// </summary>
        [XmlAttribute("OptionChange_OCoinAmount")]
        public int OptionChange_OCoinAmount { get; set; }

        /// <summary>
        /// オプション変更用値段
        /// </summary>
        [XmlAttribute("OptionChange_PriceAmount")]
        public int OptionChange_PriceAmount { get; set; }

        /// <summary>
        /// オプション変更用値段の種類
        /// </summary>
        [XmlAttribute("OptionChange_PriceType")]
        public string OptionChange_PriceType { get; set; }

        /// <summary>
        /// ギアのSubGrade
        /// </summary>
        [XmlAttribute("Gear_SubGrade")]
        public PremiumGearType Gear_SubGrade { get; set; }

        /// <summary>
        /// ギアのGrade
        /// </summary>
        [XmlAttribute("Gear_Grade")]
        public int Gear_Grade { get; set; }
    }
}
