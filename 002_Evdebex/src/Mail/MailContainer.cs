/*
 * XML root for the mail table; each Data element under MailSubTypeList becomes one entry in items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Mail
{
    [XmlRoot("MailTable")]
    [XmlOption(UsingFlags.Client)]
    public class MailContainer
    {
        [XmlArray("MailSubTypeList"), XmlArrayItem("Data")]
        public List<MailSubTypeData> items { get; set; }
    }
}
