/*
 * Abstract base for shop products read from XML. Each subclass reports its own category, and
 * ShopPurchaseTable.Build can overwrite the config and price fields with those of the ShopData row
 * that has the same productID.
 */
namespace Evdebex.Shop
{
  using System.Xml.Serialization;

  /// <summary>
  /// ShopData class is used at client & server
  /// </summary>
  public abstract class ShopBaseData : IPurchasable
  {
    /// <summary>
    /// XmlIgnore keeps category out of the XML, because each subclass supplies it in code.
    /// </summary>
    [XmlIgnore]
    public abstract ShopCategory category { get; }

    #region properties for shop config
    [XmlAttribute("ProductID")]
    public int productID { get; set; }

    [XmlAttribute("ItemDesc")]
    public string itemDesc { get; set; }

    [XmlAttribute("Used")]
    public bool used { get; set; }
    #endregion

    #region price related properties
    [XmlAttribute("PriceType")]
    public string priceType { get; set; }

    [XmlAttribute("PriceAmount")]
    public int priceAmount { get; set; }

    [XmlAttribute("PriceItemID")]
    public int priceItemId { get; set; }
    #endregion

    /// <summary>
    /// The base returns null, and subclasses may override it to report contained item IDs.
    /// </summary>
    public virtual int[] GetContainedItems()
    {
      return null;
    }
  }
}
