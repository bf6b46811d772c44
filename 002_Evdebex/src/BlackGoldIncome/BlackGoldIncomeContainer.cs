/*
 * Root object the XML serializer fills from a BlackGoldIncomeTable document: level-band rows under
 * Sections and reward rows under Jobs, which the table later links by their shared ID.
 */
using System.Xml.Serialization;
using Evdebex.Xml;
using System.Collections.Generic;

namespace Evdebex.BlackGoldIncome
{
    [XmlRoot("BlackGoldIncomeTable")]
    [XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class BlackGoldIncomeContainer
    {
        [XmlArray("Sections")]
        [XmlArrayItem("Section", typeof(BlackGoldIncomeLevelData))]
        public List<BlackGoldIncomeLevelData> LevelItems = null;

        [XmlArray("Jobs")]
        [XmlArrayItem("Jab", typeof(BlackGoldIncomePriceData))]
        public List<BlackGoldIncomePriceData> PriceItems = null;
    }
}
