/*
 * Describes one row of a fuzzy rule: the rage, damage, evade and situation conditions under a
 * fuzzy id, and the AI module chosen when they match.
 */
using System;
using System.Xml.Serialization;

namespace Evdebex.AI.Fuzzy
{
	public class AiFuzzyCase
	{
		[XmlAttribute("FuzzyId")] public Int32 FuzzyId { get; set; }
		[XmlAttribute("Rage")] public AiFuzzyValueBool Rage { get; set; }
		[XmlAttribute("RageOpponent")] public AiFuzzyValueBool RageOpponent { get; set; }
		[XmlAttribute("Damage")] public AiFuzzyValueStep3 Damage { get; set; }
		[XmlAttribute("Evade")] public AiFuzzyValueStep3 Evade { get; set; }
		[XmlAttribute("Situation")] public AiFuzzySituation Situation { get; set; }
		[XmlAttribute("Module")] public AiModuleType Module { get; set; }

		/// <summary>
		/// Builds the lookup key AiFuzzyTable stores modules under: the five condition values as
		/// integers joined by "|", for example "1|0|2|0|3"; FuzzyId and Module are not part of it.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}|{1}|{2}|{3}|{4}", new object[]{(int)Rage, (int)RageOpponent, (int)Damage, (int)Evade, (int)Situation});
		}
		/// <summary>
		/// Uses the enum names joined by commas, so it does not match the keys that lookups use.
		/// </summary>
		public string ToShortString()
		{
			return string.Format("{0},{1},{2},{3},{4}", new object[] { Rage, RageOpponent, Damage, Evade, Situation });
		}
	}
}
