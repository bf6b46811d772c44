/*
 * One row of the SuperRich XML table, with every property read by XmlSerializer from the XML
 * attribute named on it. Category is parsed into eSuperRichType, and SuperRichSlot.SetItem uses it
 * to choose which equip slot receives Id. An attribute absent from the XML leaves its property at
 * the type default, such as 0, null or false.
 */
using System;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    public class SuperRichData
    {
        [XmlAttribute("ID")]
        public int Id { get; set; }
        [XmlAttribute("Category")]
        public eSuperRichType Category { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Desc")]
        public string Desc { get; set; }
        [XmlAttribute("PriceType")]
        public string PriceType { get; set; }
        [XmlAttribute("PriceValue")]
        public int PriceValue { get; set; }
        [XmlAttribute("Resource")]
        public string Resource { get; set; }
        [XmlAttribute("Image")]
        public string Image { get; set; }
        [XmlAttribute("Icon")]
        public string Icon { get; set; }
        [XmlAttribute("Order")]
        public Int32 Order { get; set; }
        [XmlAttribute("SceneHouse")]
        public string SceneHouse { get; set; }
        [XmlAttribute("RewardValue")]
        public Int32 RewardValue { get; set; }
        [XmlAttribute("MailSubType")]
        public Int32 MailSubType { get; set; }
        [XmlAttribute("IsActive")]
        public bool IsActive { get; set; }
    }
}
