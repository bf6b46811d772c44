/*
 * Defines the XML shape of the ad table, for both client and server: two unlock ids read as
 * elements and a list of ad units.
 */
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.Advertisement
{
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	[System.Xml.Serialization.XmlRoot("AdTable")]
	public class AdContainer
	{
		[System.Xml.Serialization.XmlElement("UnlockTutorial")]
		public int UnlockTutorialId;

		[System.Xml.Serialization.XmlElement("UnlockIndicator")]
		public int UnlockIndicatorId;
		
		[System.Xml.Serialization.XmlArray("AdUnits"), System.Xml.Serialization.XmlArrayItem("Data", typeof(AdUnitData))]
		public List<AdUnitData> items { get; set; }
	}
}
