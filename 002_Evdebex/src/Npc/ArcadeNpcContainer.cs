/*
 * Serves as the root object that XmlSerializer fills from an ArcadeNpcTable document. It gathers
 * arcade NPC rows, online NPC rows, online grade integers, bot rows and grouping rows into
 * separate lists. Each list is read from its own named wrapper element, whose children are all
 * called Data.
 */
namespace Evdebex.Npc
{
    using Evdebex.Xml;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlOption(UsingFlags.Server | UsingFlags.Client), XmlRoot("ArcadeNpcTable")]
    public class ArcadeNpcContainer
    {
        [XmlArray("ArcadeNpcData"), XmlArrayItem("Data", typeof(ArcadeNpcData))]
        public List<ArcadeNpcData> NpcList { get; set; }

        [XmlArray("OnlineNpcData"), XmlArrayItem("Data", typeof(OnlineNpcData))]
        public List<OnlineNpcData> OnlineList { get; set; }

        [XmlArray("OnlineNpcGradeData"), XmlArrayItem("Data")]
        public List<int> OnlineGradeList { get; set; }

        [XmlArray("BotNpcData"), XmlArrayItem("Data", typeof(BotNpcData))]
        public List<BotNpcData> BotList { get; set; }

        [XmlArray("GroupingTable"), XmlArrayItem("Data", typeof(NpcGroupData))]
        public List<NpcGroupData> GroupList { get; set; }
    }
}
