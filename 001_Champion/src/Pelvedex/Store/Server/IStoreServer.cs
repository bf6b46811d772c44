/*
 * Server store contract with its request and response shapes, covering fetching the product list,
 * obtaining a purchase id, and submitting or cancelling a purchase. The purchase id, purchase and
 * cancel calls answer through a callback with a MaldivesResult and a JSON acknowledgement.
 * Products instead report a bool and a list of in-app purchase data. A success-logging event takes
 * two strings.
 */
using System;
using System.Collections.Generic;
using TelteRex;
using TelteRex.LitJson;

namespace Pelvedex.Store.Server
{
	public delegate void GetProductsCallback(bool ok, GetProductsResponse res);
	public delegate void GetPurchaseIdCallback(MaldivesResult result, JsonData ack);
	public delegate void PurchaseCallback(MaldivesResult result, JsonData ack);
	public delegate void CancelPurchaseCallback(MaldivesResult result, JsonData ack);

	public struct GetProductsResponse
	{
		public List<Evdebex.Shop.InAppPurchaseData> serverProductInfoList;
	}

	public struct GetPurchaseIdRequest
	{
		public string gameToken;
		public string marketProductId;
		public int productIdx;
		public int market;
		public string platformType;
		public string currencyCode;
		public string price;
		public int packageId;
	}

	public struct GetPurchaseIdResponse
	{
		public int code;
		public string message;
		public int purchaseId;
	}

	public struct PurchaseResponse
	{
		public int code;
		public string message;

		/// <summary>
		/// UnknownError and UnhandledError both equal 9000, so either name matches that code.
		/// </summary>
		public enum Code
		{
			Success = 0,
			NullReceipt = 1001,
			DuplicatedReceipt = 8000,
			UnknownError = 9000,
			UnhandledError = 9000,
			InvalidReceipt = 21002,
			SuccessInSandbox = 21007,
		}
	}

	public interface IStoreServer
	{
		void GetProducts(GetProductsCallback callback);
		void GetPurchaseId(GetPurchaseIdRequest req, GetPurchaseIdCallback callback);
		void Purchase(Evdebex.Bill.PurchaseRequestParam req, PurchaseCallback callback);
		void PurchaseCancel(Evdebex.Bill.PurchaseRequestParam req, CancelPurchaseCallback callback);

		event Action<string, string> logPurchaseSuccess;
	}
}
