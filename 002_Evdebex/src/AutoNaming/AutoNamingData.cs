/*
 * One candidate name, read from a Data element's AutoName attribute.
 */
using System.Xml.Serialization;

namespace Evdebex.AutoNaming
{
    public class AutoNamingData
    {
        [XmlAttribute("AutoName")]
        public string AutoName { get; set; }
    }
}
