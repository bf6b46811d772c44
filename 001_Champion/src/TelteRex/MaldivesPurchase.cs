/*
 * Connects the market's store logic to the game server for in-app purchases. Init attaches the
 * Android store logic to this object once and wires its purchase and restore events back here; on
 * every call it enables the logic with the game token and asks for product info. The store logic
 * then calls the IStoreServer methods, which turn each step into a server packet. Buy stores one
 * completion callback that OnPurchase hands the final result to, and the restore path does the
 * same with onRestored. Server goods are kept in a static list that Find and GetPrice read.
 */
using System;
using System.Collections.Generic;
using Evdebex.Bill;
using Evdebex.Shop;
using Pelvedex.Store.Logic;
using Pelvedex.Store.Server;
using TelteRex.Core;
using TelteRex.LitJson;

namespace TelteRex
{
	/// <summary>
	/// In-app purchases: the store logic of the market (whose store answers through the store
	/// SDK) and its server side (IStoreServer: Bill/DownloadBillGoodsInformation,
	/// Bill/RequestPurchasable, Bill/PurchaseIab, Bill/RequestPurchaseCancel). Kept on the game
	/// manager's object.
	/// </summary>
	public class MaldivesPurchase : Champion.Game.GameManagerComponent<MaldivesPurchase>, IStoreServer, Champion.IResponse
	{
		/// <summary>
		/// Static and replaced whole by each successful GetProducts. It is empty until then, so
		/// Find returns null before the first download.
		/// </summary>
		static List<BillGoodsInfo> goods = new List<BillGoodsInfo>();
		IStoreLogic logic;
		Action<MaldivesResult> onRestored;

		/// <summary>A purchase reached the player (its InAppPurchaseTable product id).</summary>
		public event Action<int> PurchaseSucceeded;
		public event Action<string, string> logPurchaseSuccess;

		public override void Init(Intent it)
		{
			// The store component is added only once and later Init calls reuse it, so its event
			// handlers are not attached twice.
			if (logic == null)
			{
				StoreLogicBase store = gameObject.AddComponent<StoreLogicAndroid>();
				store.iStoreServer = this;
				store.onPurchase += OnPurchase;
				store.onRestore += OnRestore;
				logic = store;
			}
			logic.EnableLogic(GameService.gameToken);
			logic.RequestProductsInfo();
		}

		public static BillGoodsInfo Find(string productId)
		{
			return goods.Find(g => g.ProductID == productId);
		}

		/// <summary>The store's price text, else the table's amount.</summary>
		public static string GetPrice(BillGoodsInfo info)
		{
			if (info == null)
				return string.Empty;
			int productNo = info.ProductNo;
			// Prefers the store's price text. Otherwise it falls back to the table's PriceAmount
			// in n2 format, so 1234.5 becomes "1,234.50" under English number formatting. It
			// returns an empty string when neither exists.
			ProductInfo product = available ? instance.GetProductInfo(productNo) : null;
			if (product != null && !string.IsNullOrEmpty(product.price))
				return product.price;
			InAppPurchaseData data = InAppPurchaseTable.Instance.Get(productNo);
			return data != null ? data.PriceAmount.ToString("n2") : string.Empty;
		}

		/// <summary>
		/// Maps a table product id to the product id of the configured market, or null when the
		/// table has no row.
		/// </summary>
		static string MarketId(int productId)
		{
			InAppPurchaseData data = InAppPurchaseTable.Instance.Get(productId);
			return data != null ? data.GetMarketProductId(Champion.Util.Configuration.Market) : null;
		}

		public ProductInfo GetProductInfo(int productId)
		{
			string marketId = MarketId(productId);
			return logic != null && marketId != null ? logic.GetProductInfo(marketId) : null;
		}

		/// <summary>The shop opened: the store's prices are read (again when needed).</summary>
		public void OnEnterShop()
		{
			if (logic != null)
				logic.RequestProductsInfo();
		}

		Action<MaldivesResult> purchaseDone;

		/// <summary>Buys an InAppPurchaseTable product through the market; done gets the end result.</summary>
		public static void Buy(int productId, int packageId, Action<MaldivesResult> done)
		{
			string marketId = MarketId(productId);
			// Fails at once with client error code -1 when the component is not available, the
			// store logic is unset or the product has no market id, so done is still called on
			// this path.
			if (!available || instance.logic == null || marketId == null)
			{
				if (done != null)
					done(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "no store product"));
				return;
			}
			// Only one pending callback is held: a second Buy before the first finishes replaces
			// the earlier done.
			instance.purchaseDone = done;
			instance.logic.Purchase(GameService.gameToken, marketId, productId, packageId);
		}

		public bool NeedRestorePendingPurchasedItem()
		{
			return logic != null && logic.NeedRestorePendingPurchasedItem();
		}

		public void RestorePenidngPurchasedItem(Action<MaldivesResult> callback)
		{
			onRestored = callback;
			// Init must have run first, since logic is used here without a check.
			logic.RestorePenidngPurchasedItem();
		}

		void OnPurchase(MaldivesResult result, string marketProductId)
		{
			// The slot is cleared before the call, so a callback that starts another Buy keeps its
			// new callback.
			Action<MaldivesResult> done = purchaseDone;
			purchaseDone = null;
			if (done != null)
				done(result);
			if (!result.isSuccess)
				return;
			InAppPurchaseData data = null;
			// Scans every table row for the market id. If several rows match, the last one seen
			// wins.
			foreach (InAppPurchaseData d in InAppPurchaseTable.Items.Values)
				if (d.GetMarketProductId(Champion.Util.Configuration.Market) == marketProductId)
					data = d;
			if (data != null && PurchaseSucceeded != null)
				PurchaseSucceeded(data.ProductID);
		}

		void OnRestore(MaldivesResult result)
		{
			Action<MaldivesResult> callback = onRestored;
			onRestored = null;
			if (callback != null)
				callback(result);
		}

		#region IStoreServer

		public void GetProducts(GetProductsCallback callback)
		{
			TelteRexController.Instance.SendPacket("Bill/DownloadBillGoodsInformation", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				GetProductsResponse response = new GetProductsResponse();
				if (result.isSuccess)
				{
					// Only goods that are active and have a table row are reported to the store
					// logic, but the static list keeps them all.
					goods = ack.ContainsKey("BILL_GOODS_LIST") ? JsonMapper.ToObject<List<BillGoodsInfo>>(ack["BILL_GOODS_LIST"].ToJson()) : new List<BillGoodsInfo>();
					response.serverProductInfoList = new List<InAppPurchaseData>();
					foreach (BillGoodsInfo info in goods)
					{
						InAppPurchaseData data = InAppPurchaseTable.Instance.Get(info.ProductNo);
						if (info.IsActive && data != null)
							response.serverProductInfoList.Add(data);
					}
				}
				if (callback != null)
					callback(result.isSuccess, response);
			});
		}

		public void GetPurchaseId(GetPurchaseIdRequest req, GetPurchaseIdCallback callback)
		{
			JsonData request = new JsonData();
			request["MARKET_PRODUCT_ID"] = req.marketProductId;
			request["PRODUCT_IDX"] = req.productIdx;
			request["PACKAGE_ID"] = req.packageId;
			request["MARKET"] = (int)Champion.Util.Configuration.Market;
			request["CURRENCY_CODE"] = req.currencyCode ?? string.Empty;
			request["PRICE"] = req.price ?? string.Empty;
			TelteRexController.Instance.SendPacket("Bill/RequestPurchasable", request, (MaldivesResult result, JsonData r, JsonData ack) =>
			{
				if (callback != null)
					callback(result, ack);
			});
		}

		public void Purchase(PurchaseRequestParam req, PurchaseCallback callback)
		{
			TelteRexController.Instance.SendPacket("Bill/PurchaseIab", Request(req), (MaldivesResult result, JsonData r, JsonData ack) =>
			{
				if (result.isSuccess)
				{
					// On success the player's profile is refreshed from the ack before the
					// purchase is logged with its market and purchase ids. The callback runs
					// either way.
					MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
					if (logPurchaseSuccess != null)
						logPurchaseSuccess(req.productMarketId, req.purchaseId.ToString());
				}
				if (callback != null)
					callback(result, ack);
			});
		}

		public void PurchaseCancel(PurchaseRequestParam req, CancelPurchaseCallback callback)
		{
			TelteRexController.Instance.SendPacket("Bill/RequestPurchaseCancel", Request(req), (MaldivesResult result, JsonData r, JsonData ack) =>
			{
				if (callback != null)
					callback(result, ack);
			});
		}

		static JsonData Request(PurchaseRequestParam req)
		{
			JsonData request = new JsonData();
			request["PRODUCT_ID"] = req.productId;
			request["MARKET_PRODUCT_ID"] = req.productMarketId;
			request["PURCHASE_ID"] = req.purchaseId;
			// A missing receipt or signature goes out as an empty string.
			request["RECEIPT"] = req.receipt ?? string.Empty;
			request["SIGNATURE"] = req.signature ?? string.Empty;
			return request;
		}

		#endregion
	}
}
