namespace Evdebex.Shop
{
  using System;
  using TelteRex.LitJson;

  /// <summary>
  /// Per-product sale state exchanged as JSON.
  /// </summary>
  public class ShopProductData
  {
    /// <summary>
    /// JSON 에서 순서 데이터로 사용되고 있음
    /// </summary>
    [JsonAttrib(Name = "order")]
    public int order { get; set; }

    [JsonAttrib(Name = "productId")]
    public int productId { get; set; }

    [JsonAttrib(Name = "sale")]
    public bool sale { get; set; }

    [JsonAttrib(Name = "price")]
    public int price { get; set; }

    /// <summary>How many times the player bought the product (for products with rising prices).</summary>
    [JsonAttrib(Name = "buyCount")]
    public int buyCount { get; set; }

    /// <summary>
    /// Still mapped, so it stays in the JSON shape.
    /// </summary>
    [Obsolete("deprecated. don't use, never")]
    [JsonAttrib(Name = "expireddate")]
    public DateTime expireddate { get; set; }
  }
}
