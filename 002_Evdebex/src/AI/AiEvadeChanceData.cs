using System.Xml.Serialization;

namespace Evdebex.AI
{
	/// <summary>
	/// One row of the AiEvadeChanceList: the evade chance against one attack, grouped by ID.
	/// </summary>
	public class AiEvadeChanceData
	{
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("AttackID")] public string attackID;

		[XmlAttribute("Chance")] public float chance;
	}
}
