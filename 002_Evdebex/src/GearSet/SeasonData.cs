/*
 * XML element that names the current season's gear set ID.
 */
namespace Evdebex.GearSet
{  
    public class SeasonData
    {
        /// <summary>
        /// ギアセットID
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SetID")]
        public int SetID;
    }
}
