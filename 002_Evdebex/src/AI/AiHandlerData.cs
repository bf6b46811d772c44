/*
 * Holds one name and value pair of strings read from XML attributes.
 */
using System.Xml.Serialization;

namespace Evdebex.AI
{
	public class AiHandlerData
	{
		[XmlAttribute("Name")]
		public string name;

		[XmlAttribute("Value")]
		public string value;
	}
}
