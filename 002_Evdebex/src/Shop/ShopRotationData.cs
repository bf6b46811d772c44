/*
 * Plain pair of a rotation product ID and its buy count.
 */
namespace Evdebex.Shop
{
  public class ShopRotationData
  {
    public int rotationProductId { get; set; }
    public int rotationProductBuyCount { get; set; }
  }
}
