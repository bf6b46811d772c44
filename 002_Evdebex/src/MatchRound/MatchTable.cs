/*
 * Maps the MatchCostTable XML root, flagged for client and server, to a list of rows. Each row
 * pairs a BeginningStarPoint with a SearchCost, read from the attributes of each Data element
 * under MatchCostList.
 */
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.MatchRound
{
    [System.Xml.Serialization.XmlRoot("MatchCostTable")]
    [XmlOption(Xml.UsingFlags.Client | Xml.UsingFlags.Server)]
    public class MatchCostContainer
    {
        [System.Xml.Serialization.XmlArray("MatchCostList")]
        [System.Xml.Serialization.XmlArrayItem("Data")]
        public List<MatchCostData> items { get; set; }
    }

    public class MatchCostData
    {
        [System.Xml.Serialization.XmlAttribute("BeginningStarPoint")]
        public int BeginningStarPoint { get; set; }
        [System.Xml.Serialization.XmlAttribute("SearchCost")]
        public int SearchCost { get; set; }
    }
}
