/*
 * Adds an ID to the attack weights. GetChance01 scales one weight by 0.01, so a hook weight of 25
 * gives 0.25.
 */
using System.Xml.Serialization;

namespace Evdebex.AI
{
	public class CancelChanceData : AiAttackData
	{
		[XmlAttribute("ID")]
		public int ID;

		public float GetChance01(int index)
		{
			return this[index] * 0.01F;
		}
	}
}
