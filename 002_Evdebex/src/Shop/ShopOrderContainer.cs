/*
 * Defines the XML layout of the ShopOrderTable file, whose Data rows become ShopOrderData entries
 * that ShopOrderTable loads in file order.
 */
namespace Evdebex.Shop
{
  using System.Collections.Generic;
  using System.Xml.Serialization;
  using Xml;

  /// <summary>
  /// Container class for xml
  /// </summary>
  [XmlRoot("ShopOrderTable")]
  [XmlOption(UsingFlags.Client | UsingFlags.Server)]
  public class ShopOrderContainer
  {
    [XmlArray("ShopOrder")]
    [XmlArrayItem("Data", typeof(ShopOrderData))]
    public List<ShopOrderData> items { get; set; }
  }
  public class ShopOrderData
  {
    [System.Xml.Serialization.XmlAttribute("GroupID")]
    public int GroupID { get; set; }

    [XmlAttribute("Animation")]
    public string Animation { get; set; }

    [XmlAttribute("ShopName")]
    public string ShopName { get; set; }

    [XmlAttribute("OrderNo")]
    public int OrderNo { get; set; } 

    /// <summary>
    /// The Type attribute is parsed as a ShopCategory enum name, so a value that is not in the enum
    /// makes deserialization fail.
    /// </summary>
    [XmlAttribute("Type")]
    public ShopCategory gearItemType { get; set; }
  }
}
