/*
 * The XML serializer fills this root object from a GearOptionChangeTable document: one list of
 * option-change cost rows and one list of fix-rate rows, each read from Data elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.GameItem;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    /// <summary>
    /// ゲーム内のギアオプション変更テーブル
    /// </summary>
    [XmlRoot("GearOptionChangeTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class GearOptionChangeContainer
    {
        /// <summary>
        /// ギアオプション変更リスト
        /// </summary>
        [XmlArray("GearOptionChange")]
        [XmlArrayItem("Data", typeof(GearOptionChange))]
        public List<GearOptionChange> items { get; set; }

        /// <summary>
        /// GearOptionChangeTable searches these rows by Grade and PixOption.
        /// </summary>
        [XmlArray("GearOptionFixRate")]
        [XmlArrayItem("Data", typeof(GearOptionFixRate))]
        public List<GearOptionFixRate> optionFixRate { get; set; }
    }
}
