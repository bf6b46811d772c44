namespace Evdebex.Bill
{
	/// <summary>A store purchase sent to the server for checking: the server's product id, the
	/// market's, the purchase id the client began, and the market's receipt and signature.</summary>
	public class PurchaseRequestParam
	{
		public int productId;
		public string productMarketId;
		public long purchaseId;
		public string receipt;
		public string signature;
	}
}
