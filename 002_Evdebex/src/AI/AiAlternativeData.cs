/*
 * Holds one XML row that pairs an AI module type and a match type with a second, alternative
 * module type.
 */
using Evdebex.MatchRound;
using System.Xml.Serialization;

namespace Evdebex.AI
{
	public class AiAlternativeData
	{
		[XmlAttribute("Module")] public AiModuleType Module;

		[XmlAttribute("MatchType")] public MatchType Type;

		[XmlAttribute("Alternative")] public AiModuleType Alternative;
	}
}
