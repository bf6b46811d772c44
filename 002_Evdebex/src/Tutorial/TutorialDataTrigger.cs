/*
 * Tutorial trigger row read from XML: an ID, a kind and a raw string value.
 */
namespace Evdebex.Tutorial
{
	using Evdebex;
	using Evdebex.Database;
	using Evdebex.Xml;
	using System.Xml.Serialization;

	public class TutorialDataTrigger
	{
		[XmlAttribute("TriggerID")]
		public int TriggerID { get; set; }

		[XmlAttribute("TriggerKind")]
		public TriggerKindType TriggerKind { get; set; }

		[XmlAttribute("TriggerValue")]
		public string TriggerValue { get; set; }
	}
}
