/*
 * Maps an NPC index attribute from XML onto the integer NpcId field.
 */
using System.Xml.Serialization;

namespace Evdebex.Npc
{
#region BotNpcData
    public class BotNpcData
    {
        [XmlAttribute("Npc_Idx")]
        public int NpcId;
    }
#endregion
}
