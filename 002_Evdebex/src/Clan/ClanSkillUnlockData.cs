using System.Xml.Serialization;

namespace Evdebex.Clan
{
    /// <summary>
    /// Condition for unlocking a clan skill. Both the clan level and the prerequisite skill are
    /// read from XML attributes.
    /// </summary>
    public class ClanSkillUnlockData
    {
        /// <summary>
        /// Unlock ClanLevel
        /// </summary>
        [XmlAttribute("UnlockClanLevel")]
        public short UnlockClanLevel;

        /// <summary>
        /// Prerequisite ClanSkill Id
        /// </summary>
        [XmlAttribute("ClanSkill_Id")]
        public int ClanSkillId;
    }
}
