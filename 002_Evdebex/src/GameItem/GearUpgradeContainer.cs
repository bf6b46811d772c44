/*
 * Maps the GearUpgradeTable XML into two lists. The first holds upgrade rows, each keyed by a
 * string and carrying a rate and a price. The second holds extra-rate rows keyed by premium gear
 * sub grade.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
  [XmlRoot("GearUpgradeTable")]
  [XmlOption(UsingFlags.Server | UsingFlags.Optional)]
  public class GearUpgradeContainer
  {
    [XmlArray("Items"), XmlArrayItem("Item", typeof(GearUpgradeItemData))]
    public List<GearUpgradeItemData> items { get; set; }
		
		[XmlArray("AddRate"), XmlArrayItem("Item", typeof(GearUpgradeAddRateData))]
		public List<GearUpgradeAddRateData> addRates { get; set; }
  }
	
	public class GearUpgradeItemData
	{
		[XmlAttribute("Key")] public string key;
		/// <summary>
		/// The XML Rate attribute is read into UpgradeExp.
		/// </summary>
		[XmlAttribute("Rate")] public int UpgradeExp;
		[XmlAttribute("Price")] public int UpgradePrice;
	}
	
	public class GearUpgradeAddRateData
	{
		[XmlAttribute("Gear_SubGrade")] public PremiumGearType GearSubGrade;
		[XmlAttribute("Add_Rate")] public int AddRate;
	}
}
