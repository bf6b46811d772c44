/*
 * Defines the XML shape of the AI pattern table, marked for the client: a list of pattern steps,
 * each with an ID, a step index, a command, a duration in seconds and a command parameter string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.AI.Pattern
{
	[XmlRoot("AiPatternTable")]
	[XmlOption(Evdebex.Xml.UsingFlags.Client)]
	public class AiPatternContainer
	{
		[XmlArray("Patterns")] [XmlArrayItem("Pattern", typeof(AiPatternData))]
		public List<AiPatternData> items{ get; set;	}
	}

	/// <summary>
	/// Rows sharing an ID form one pattern; INDEX gives the step order.
	/// </summary>
	public class AiPatternData
	{
		[XmlAttribute("ID")]		public int ID;
		[XmlAttribute("INDEX")]	public int index;
		[XmlAttribute("COMMAND")]	public AiPatternCommandID aiPatternCommand;
		[XmlAttribute("DURATION")]	public float duration;
		[XmlAttribute("COMMAND_PARAM")]	public string commandParam;

		public override string ToString()
		{
			return string.Format("{0}: {1} ({2}sec)", index, aiPatternCommand, duration);
		}
	}
}
