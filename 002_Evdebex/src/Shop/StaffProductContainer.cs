/*
 * Defines the XML layout of the StaffProductTable file, which has two arrays: StaffProduct rows
 * read as StaffProductData and StaffItem rows read as StaffProductItem.
 */
namespace Evdebex.Shop
{
  using System.Collections.Generic;
  using System.Xml.Serialization;
  using Xml;

  /// <summary>
  /// Container class for xml
  /// </summary>
  [XmlRoot("StaffProductTable")]
  [XmlOption(UsingFlags.Server | UsingFlags.Client)]
  public class StaffProductContainer
  {
    [XmlArray("StaffProduct")]
    [XmlArrayItem("Data", typeof(StaffProductData))]
    public List<StaffProductData> items { get; set; }

    [XmlArray("StaffItem")]
    [XmlArrayItem("Data", typeof(StaffProductItem))]
    public List<StaffProductItem> sitems { get; set; }
  }
}
