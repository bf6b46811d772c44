/*
 * Root object the XML serializer fills from a PromoterMatchTable document; each Data element under
 * PromoterMatch becomes one PromoterMatchData in items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.Database;

namespace Evdebex.PromoterMatch
{
    [XmlRoot("PromoterMatchTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class PromoterMatchContainer
    {
        [XmlArray("PromoterMatch")]
        [XmlArrayItem("Data", typeof(PromoterMatchData))]
        public List<PromoterMatchData> items { get; set; }
    }
}
