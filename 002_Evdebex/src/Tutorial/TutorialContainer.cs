/*
 * XML-mapped tutorial table made of four lists. The serializer fills each list from the child
 * elements named Data under that list's element. XmlOption marks the table with both the Client
 * and the Server flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Tutorial
{
    [XmlRoot("TutorialTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class TutorialContainer
    {
        [XmlArray("CompulsoryTutorialList"), XmlArrayItem("Data")]
        public List<CompulsoryTutorialData> CompulsoryTutorialList { get; set; }

        /// <summary>
        /// The XML element is named TriggerList while the property is TutorialTriggerList. Renaming
        /// either side changes which element is read.
        /// </summary>
        [XmlArray("TriggerList"), XmlArrayItem("Data")]
        public List<TutorialDataTrigger> TutorialTriggerList { get; set; }

        [XmlArray("IndicatorSetList"), XmlArrayItem("Data")]
        public List<IndicatorSetData> IndicatorSetList { get; set; }

        [XmlArray("IndicatorItemList"), XmlArrayItem("Data")]
        public List<IndicatorItemData> IndicatorItemList { get; set; }
    }
}
