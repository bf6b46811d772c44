/*
 * Maps the GearsSelectProductTable XML as a flat list of Data rows, each pairing a GroupID with a
 * GlovesID. GearSelectGroupTable later groups these rows by GroupID.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    [XmlRoot("GearsSelectProductTable")]
    public class GearSelectGroupContainer
    {
        [XmlArray("GearsSelectProductList"), XmlArrayItem("Data", typeof(GearSelectData))]
        public List<GearSelectData> items { get; set; }

    }

    public class GearSelectData
    {
        [XmlAttribute("GroupID")]
        public int GroupID { get; set; } 
        [XmlAttribute("GlovesID")]
        public int GlovesID { get; set; }

    }
}
