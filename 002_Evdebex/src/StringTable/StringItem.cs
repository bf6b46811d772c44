/*
 * One localized string row, where the ID attribute becomes Key and Item holds the text.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Evdebex.StringTable
{
    public class StringItem
    {
        [XmlAttribute("ID")]
        public string Key;

        [XmlAttribute("Item")]
        public string Item;
    }
}
