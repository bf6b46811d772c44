/*
 * XML root SuperRichTable whose SuperRich element lists Data entries, each read into a
 * SuperRichData by XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    [XmlRoot("SuperRichTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SuperRichContainer
    {
        [XmlArray("SuperRich")]
        [XmlArrayItem("Data", typeof(SuperRichData))]
        public List<SuperRichData> items { get; set; }
    }
}
