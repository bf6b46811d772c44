/*
 * Root of the box table XML, marked for both client and server use. It holds the box definitions
 * and a flat list of item rows that share GroupID values.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Box
{
    [XmlRoot("BoxTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class BoxContainer
    {
        [XmlArray("BoxTable")]
        [XmlArrayItem("Data", typeof(BoxData))]
        public List<BoxData> boxs { get; set; }

        [XmlArray("BoxDataGroup")]
        [XmlArrayItem("Data", typeof(BoxDataGroup))]
        public List<BoxDataGroup> groups { get; set; }
    }
}
