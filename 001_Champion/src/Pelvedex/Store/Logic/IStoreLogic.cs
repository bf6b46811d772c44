/*
 * Store purchase contract: callers enable it with a game token, request product info, and purchase
 * or restore pending items. Outcomes arrive through three events that carry an error message or a
 * MaldivesResult, with a product id for purchases. It also holds a settable IStoreServer.
 */
using TelteRex;

namespace Pelvedex.Store.Logic
{
	public delegate void RequestProductsInfoFunc(string errorMessage);
	public delegate void RequestPurchaseFunc(MaldivesResult result, string productId);
	public delegate void RequestResultFunc(MaldivesResult result);

	public enum eStoreLogicState
	{
		Invalid = 0,
		Ready,
		Purchase,
		Restore,
	}

	public interface IStoreLogic
	{
		event RequestProductsInfoFunc onRequestProductsInfo;
		event RequestPurchaseFunc onPurchase;
		event RequestResultFunc onRestore;

		void EnableLogic(string gameToken);
		void RequestProductsInfo();
		void Purchase(string gameToken, string marketProductId, int productIdx, int packageId);
		void RestorePenidngPurchasedItem();
		bool NeedRestorePendingPurchasedItem();
		ProductInfo GetProductInfo(string productId);

		Pelvedex.Store.Server.IStoreServer iStoreServer { get; set; }
	}
}
