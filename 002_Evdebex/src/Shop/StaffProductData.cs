/*
 * Holds the staff shop product and the per-staff display and commission settings read from the
 * StaffProductTable XML. StaffProductData adds period, purchase type and staff ID to the base
 * product and always reports STAFF. StaffProductItem is a separate row type with no base class.
 */
namespace Evdebex.Shop
{
  using System.Xml.Serialization;

  /// <summary>
  /// StaffProductData class is used at client & server
  /// </summary>
  public class StaffProductData : ShopBaseData
  {
    #region properties for server
    /// <summary>
    /// Computed and read-only, so XmlIgnore keeps it out of the XML.
    /// </summary>
    [XmlIgnore]
    public override ShopCategory category { get { return ShopCategory.STAFF; } }
    #endregion

    #region properties for shop config
    [XmlAttribute("Period")]
    public int Period { get; set; }

    [XmlAttribute("StaffPurchaseCategory")]
    public StaffPurchaseCategory StaffPurchaseType { get; set; }

    [XmlAttribute("StaffID")]
    public int StaffID { get; set; }
    #endregion
  }
  /// <summary>
  /// Does not derive from ShopBaseData, so it cannot be registered in ShopPurchaseTable's product
  /// lookup.
  /// </summary>
  public class StaffProductItem
  {
    [XmlAttribute("StaffID")]
    public int StaffID { get; set; }

    [XmlAttribute("StaffOptionType")]
    public StaffOptionType StaffOptionType { get; set; }

    [XmlAttribute("BonusTime")]
    public int BonusTime { get; set; }

    [XmlAttribute("LinkedId")]
    public int LinkedId { get; set; }

    [XmlAttribute("StaffTitle")]
    public string StaffTitle { get; set; }

    [XmlAttribute("StaffName")]
    public string StaffName { get; set; }

    [XmlAttribute("StaffDesc01")]
    public string StaffDesc01 { get; set; }

    [XmlAttribute("StaffDesc02")]
    public string StaffDesc02 { get; set; }

    [XmlAttribute("IconImg")]
    public string IconImg { get; set; }

    [XmlAttribute("SmallIconImg")]
    public string SmallIconImg { get; set; }

    [XmlAttribute("AlarmIconImg")]
    public string AlarmIconImg { get; set; }

    [XmlAttribute("Modeling")]
    public string Modeling { get; set; }

    [XmlAttribute("BgImg")]
    public string BgImg { get; set; }

    [XmlAttribute("AnimHired")]
    public string AnimHired { get; set; }

    [XmlAttribute("AnimUnhired")]
    public string AnimUnhired { get; set; }

    [XmlAttribute("CommPointAd")]
    public int CommPointAd { get; set; }

    [XmlAttribute("CommPointCoin")]
    public int CommPointCoin { get; set; }

    [XmlAttribute("CommPointGold")]
    public int CommPointGold { get; set; }

    /// <summary>
    /// The XML attribute CommPointMax is read into CommissionPointMaxValue, so the attribute name
    /// differs from the property name.
    /// </summary>
    [XmlAttribute("CommPointMax")]
    public int CommissionPointMaxValue { get; set; }

    [XmlAttribute("CooldownSecs")]
    public int CooldownSecs { get; set; }

  }
}
