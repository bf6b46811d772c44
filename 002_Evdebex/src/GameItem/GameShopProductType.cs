namespace Evdebex.GameItem
{
	/// <summary>The product groups of the game shop (GameShopProduct.ProductGroup); the lobby's is the
	/// one the client asks for.</summary>
	public enum GameShopProductType
	{
		PRODUCT_GROUP_LOBBY = 1,
	}
}
