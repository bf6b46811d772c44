/*
 * Defines the XML layout of the ShopTable file: a Shop array of Data elements, each read into a
 * ShopData row. ShopTable keys these rows by productID, and ShopPurchaseTable copies five of their
 * fields onto the category product with the same ID.
 */
namespace Evdebex.Shop
{
  using System.Collections.Generic;
  using System.Xml.Serialization;
  using Xml;

  /// <summary>
  /// Container class for xml
  /// </summary>
  [XmlRoot("ShopTable")]
  [XmlOption(UsingFlags.Server | UsingFlags.Client)]
  public class ShopContainer
  {
    [XmlArray("Shop")]
    [XmlArrayItem("Data", typeof(ShopData))]
    public List<ShopData> items { get; set; }
  }

  /// <summary>
  /// ShopData class is used at client & server
  /// </summary>
  public class ShopData : IPurchasable
  {
    #region properties for shop config
    [XmlAttribute("ProductID")]
    public int productID { get; set; }

    [XmlAttribute("ItemDesc")]
    public string itemDesc { get; set; }

    /// <summary>
    /// The Desc attribute is read into descID, but descID is not among the fields ShopPurchaseTable
    /// copies onto products.
    /// </summary>
    [XmlAttribute("Desc")]
    public string descID { get; set; }

    [XmlAttribute("Used")]
    public bool used { get; set; }

    [XmlAttribute("PriceType")]
    public string priceType { get; set; }

    [XmlAttribute("PriceAmount")]
    public int priceAmount { get; set; }

    [XmlAttribute("PriceItemID")]
    public int priceItemId { get; set; }

    /// <summary>
    /// DiscountHandler and UseRepurchase are read from XML but are not copied onto products by
    /// ShopPurchaseTable.
    /// </summary>
    [XmlAttribute("DiscountHandler")]
    public int DiscountHandler { get; set; }

    [XmlAttribute("UseRepurchase")]
    public bool UseRepurchase { get; set; }
    #endregion
  }
}
