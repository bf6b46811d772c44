using System.Xml.Serialization;

namespace Evdebex.Steal
{
	/// <summary>
	/// One level row of StealTable.xml: the most gold that can be stolen by a player (PC) of this
	/// level, from an NPC of this level, and the least taken from one.
	/// </summary>
	public class StealData
	{
		[XmlAttribute("Level")] public int Level;

		[XmlAttribute("StealableGoldPC")] public int StealableGoldPC;

		[XmlAttribute("StealableGoldNPC")] public int StealableGoldNPC;

		[XmlAttribute("StealableGoldMIN")] public int StealableGoldMIN;
	}
}
