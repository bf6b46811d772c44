/*
 * Maps KnockOutGameTable.xml for XmlSerializer: game rows under KnockOutGame and reward rows under
 * KnockOutReward, each read from Data elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.KnockOutGame
{
	[XmlRoot("KnockOutGameTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class KnockOutGameContainer
	{
		[XmlArray("KnockOutGame"), XmlArrayItem("Data")] public List<KnockOutGameData> items { get; set; }
		/// <summary>
		/// Null when the KnockOutReward element is absent.
		/// </summary>
		[XmlArray("KnockOutReward"), XmlArrayItem("Data")] public List<KnockOutReward> rewards { get; set; }
	}
}
