/*
 * Root object of the profile item XML: each Data element inside ProfileItem becomes one
 * ProfileItemData in items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.ProfileItem
{
	[XmlRoot("ProfileItemTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class ProfileItemContainer
	{
		[XmlArray("ProfileItem"), XmlArrayItem("Data")] public List<ProfileItemData> items { get; set; }
	}
}
