/*
 * Database and JSON row for six rotation slots, each with a product ID and buy count mapped to
 * twelve numbered columns, plus an expiry date. The slot properties read and write two fixed
 * arrays, so slot n's ID and count share index n-1. GetProductList resolves the IDs through
 * ShopPurchaseTable, which must already be built, and GetRotationDataList repackages the pairs as
 * ShopRotationData.
 */
namespace Evdebex.Shop
{
	using System;
  using System.Collections.Generic;
	using Database;
  using TelteRex.LitJson;

  [DatabaseResult]
  public class ShopRotationInfoData
  {
    /// <summary>
    /// Sizes both arrays, but the twelve properties and GetRotationDataList hard-code indices 0 to
    /// 5, so changing this value alone does not add or remove slots.
    /// </summary>
    public static readonly int ProductCount = 6;
    /// <summary>
    /// Slots that are never set keep the int default of 0.
    /// </summary>
    private int[] productIds = new int[ProductCount];
    private int[] purchasableCount = new int[ProductCount];

    /// <summary>
    /// Odd columns hold product IDs and even columns hold the buy count for the same slot, so slot
    /// 3 uses columns 5 and 6.
    /// </summary>
    [DatabaseColumn(1)]
    [JsonAttrib(Name = "rotationProductId_1")]
    public int rotationProductId_1 { get { return productIds[0]; } set { productIds[0] = value; } }

    [DatabaseColumn(2)]
    [JsonAttrib(Name = "rotationProductBuyCount_1")]
    public int rotationProductBuyCount_1 { get { return purchasableCount[0]; } set { purchasableCount[0] = value; } }

    [DatabaseColumn(3)]
    [JsonAttrib(Name = "rotationProductId_2")]
    public int rotationProductId_2 { get { return productIds[1]; } set { productIds[1] = value; } }

    [DatabaseColumn(4)]
    [JsonAttrib(Name = "rotationProductBuyCount_2")]
    public int rotationProductBuyCount_2 { get { return purchasableCount[1]; } set { purchasableCount[1] = value; } }

    [DatabaseColumn(5)]
    [JsonAttrib(Name = "rotationProductId_3")]
    public int rotationProductId_3 { get { return productIds[2]; } set { productIds[2] = value; } }

    [DatabaseColumn(6)]
    [JsonAttrib(Name = "rotationProductBuyCount_3")]
    public int rotationProductBuyCount_3 { get { return purchasableCount[2]; } set { purchasableCount[2] = value; } }

    [DatabaseColumn(7)]
    [JsonAttrib(Name = "rotationProductId_4")]
    public int rotationProductId_4 { get { return productIds[3]; } set { productIds[3] = value; } }

    [DatabaseColumn(8)]
    [JsonAttrib(Name = "rotationProductBuyCount_4")]
    public int rotationProductBuyCount_4 { get { return purchasableCount[3]; } set { purchasableCount[3] = value; } }

    [DatabaseColumn(9)]
    [JsonAttrib(Name = "rotationProductId_5")]
    public int rotationProductId_5 { get { return productIds[4]; } set { productIds[4] = value; } }

    [DatabaseColumn(10)]
    [JsonAttrib(Name = "rotationProductBuyCount_5")]
    public int rotationProductBuyCount_5 { get { return purchasableCount[4]; } set { purchasableCount[4] = value; } }

    [DatabaseColumn(11)]
    [JsonAttrib(Name = "rotationProductId_6")]
    public int rotationProductId_6 { get { return productIds[5]; } set { productIds[5] = value; } }

    [DatabaseColumn(12)]
    [JsonAttrib(Name = "rotationProductBuyCount_6")]
    public int rotationProductBuyCount_6 { get { return purchasableCount[5]; } set { purchasableCount[5] = value; } }

    /// <summary>
    /// Column 13 follows the six ID and count pairs.
    /// </summary>
    [DatabaseColumn(13)]
    [JsonAttrib(Name = "expire_date")]
    public DateTime PurchaseExpiredDateTime { get; set; }

    /// <summary>
    /// Looks up each slot's ID in slot order and skips any ID the purchase table does not return,
    /// so the list can be shorter than six and its indices may not match slot numbers.
    /// </summary>
    public List<ShopBaseData> GetProductList()
    {
      List<ShopBaseData> shopDatas = new List<ShopBaseData>();
      foreach (var id in productIds)
      {
        ShopBaseData shopData = ShopPurchaseTable.Instance.GetPurchaseData(id);
        if(shopData != null)
        {
          shopDatas.Add(shopData);
        }
      }
      return shopDatas;
    }

    /// <summary>
    /// Always returns six entries in slot order, including unset slots, and does no lookup, unlike
    /// GetProductList.
    /// </summary>
    public List<ShopRotationData> GetRotationDataList()
    {
      return new List<ShopRotationData>()
        {
          new ShopRotationData(){rotationProductId = this.rotationProductId_1, rotationProductBuyCount = this.rotationProductBuyCount_1},
          new ShopRotationData(){rotationProductId = this.rotationProductId_2, rotationProductBuyCount = this.rotationProductBuyCount_2},
          new ShopRotationData(){rotationProductId = this.rotationProductId_3, rotationProductBuyCount = this.rotationProductBuyCount_3},
          new ShopRotationData(){rotationProductId = this.rotationProductId_4, rotationProductBuyCount = this.rotationProductBuyCount_4},
          new ShopRotationData(){rotationProductId = this.rotationProductId_5, rotationProductBuyCount = this.rotationProductBuyCount_5},
          new ShopRotationData(){rotationProductId = this.rotationProductId_6, rotationProductBuyCount = this.rotationProductBuyCount_6},
        };
    }
  }
}
