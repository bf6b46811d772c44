/*
 * XML root SystemMessageTable whose SystemMessage element lists Data entries read into
 * SystemMessageData; SystemMessageTable.Build indexes them by Type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SystemMessage
{
    [XmlRoot("SystemMessageTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SystemMessageContainer
    {
        [XmlArray("SystemMessage")]
        [XmlArrayItem("Data")]
        public List<SystemMessageData> items { get; set; }
    }
}
