using System;
using System.Collections.Generic;
using Champion.Advertisement;
using Evdebex.Advertisement;
using Evdebex.Shop;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;

/// <summary>
/// The shop's sale list (Shop/RequestShopProductList, kept until reset), purchases
/// (Shop/RequestPurchaseShopProduct, whose BOX_ITEM_LIST goes into the inventory) and the CRM sale and
/// subscription state of the profile.
/// </summary>
public static class ShopService
{
	/// <summary>What the server sells now: the sale state of each product and the rotation shop.</summary>
	public class ShopProductInfo
	{
		public List<ShopProductData> products = new List<ShopProductData>();
		public List<RotationProductData> rotation = new List<RotationProductData>();
		public DateTime rotationExpireDate;

		public List<ShopProductData> GetShopProductList(ShopCategory category)
		{
			return products.FindAll(p =>
			{
				ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(p.productId);
				return data != null && data.category == category;
			});
		}

		public List<RotationProductData> GetRotationProductList()
		{
			return rotation;
		}

		public DateTime GetExpireDateTime(ShopCategory category)
		{
			return category == ShopCategory.ROTATION ? rotationExpireDate : DateTime.MaxValue;
		}
	}

	public delegate void OnShopProductInfo(MaldivesResult result, ShopProductInfo info);
	public delegate void OnPurchase(MaldivesResult result, DateTime expiredDateTime, List<RotationProductData> rotation);
	public delegate void OnRotationProduct(MaldivesResult result, List<RotationProductData> rotation, DateTime expiredDateTime);

	static ShopProductInfo productInfo;
	static bool alarmShown;

	public static void RequestShopProductData(OnShopProductInfo callback)
	{
		if (productInfo != null)
		{
			if (callback != null)
				callback(MaldivesResult.CreateSuccess(), productInfo);
			return;
		}
		RequestProductList(false, callback);
	}

	/// <summary>Asks the server to draw a new rotation shop.</summary>
	public static void RequestResetRotationShop(OnShopProductInfo callback)
	{
		RequestProductList(true, callback);
	}

	public static void RequestRotationProduct(OnRotationProduct callback)
	{
		RequestShopProductData((result, info) =>
		{
			if (callback != null)
				callback(result, info != null ? info.rotation : null, info != null ? info.rotationExpireDate : DateTime.MinValue);
		});
	}

	static void RequestProductList(bool resetRotation, OnShopProductInfo callback)
	{
		JsonData request = new JsonData();
		request["RESET_ROTATION"] = resetRotation;
		TelteRexController.Instance.SendPacket("Shop/RequestShopProductList", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
			{
				ShopProductInfo info = new ShopProductInfo();
				if (ack.ContainsKey("PRODUCT_LIST"))
					info.products = JsonMapper.ToObject<List<ShopProductData>>(ack["PRODUCT_LIST"].ToJson());
				if (ack.ContainsKey("ROTATION_LIST"))
					info.rotation = JsonMapper.ToObject<List<RotationProductData>>(ack["ROTATION_LIST"].ToJson());
				if (ack.ContainsKey("ROTATION_EXPIRED_DATE"))
					info.rotationExpireDate = new DateTime((long)ack["ROTATION_EXPIRED_DATE"]);
				productInfo = info;
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			}
			if (callback != null)
				callback(result, productInfo);
		});
	}

	/// <summary>Forgets the sale list, so the next shop visit asks the server again.</summary>
	public static void ResetShopProductData()
	{
		productInfo = null;
	}

	public static List<ShopProductData> GetShopProductList(ShopCategory category)
	{
		return productInfo != null ? productInfo.GetShopProductList(category) : new List<ShopProductData>();
	}

	/// <summary>Buys count of a product (of a CRM package when packageId is set).</summary>
	public static void RequestPurchaseShopProduct(int productId, OnPurchase callback = null, int packageId = 0, int count = 1, bool showFailure = false)
	{
		JsonData request = new JsonData();
		request["PRODUCT_ID"] = productId;
		request["PACKAGE_ID"] = packageId;
		request["PRODUCT_COUNT"] = count;
		TelteRexController.Instance.SendPacket("Shop/RequestPurchaseShopProduct", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			DateTime expired = DateTime.MinValue;
			List<RotationProductData> rotation = null;
			if (result.isSuccess)
			{
				if (ack.ContainsKey("EXPIRED_DATE"))
					subscriptionExpire[productId] = expired = new DateTime((long)ack["EXPIRED_DATE"]);
				if (ack.ContainsKey("ROTATION_LIST"))
				{
					rotation = JsonMapper.ToObject<List<RotationProductData>>(ack["ROTATION_LIST"].ToJson());
					if (productInfo != null)
						productInfo.rotation = rotation;
				}
				RefreshPeriodProduct(ack);
				TimeBoxService.ApplyRewardBox(ack);
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			}
			else if (showFailure)
				UIPopupShortcut.CreateServerRequestFailed(result);
			if (callback != null)
				callback(result, expired, rotation);
		});
	}

	/// <summary>Takes the CRM sales and subscriptions an ack brings into the profile.</summary>
	public static void RefreshPeriodProduct(JsonData ack, Action onDone = null)
	{
		if (ack != null && ack.ContainsKey("CRM_LIST"))
		{
			PCDataManager.instance.RefreshShop(ack);
			alarmShown = false;
		}
		if (ack != null && ack.ContainsKey("SUBSCRIPTION_INFO"))
			foreach (SubscriptionInfo info in JsonMapper.ToObject<List<SubscriptionInfo>>(ack["SUBSCRIPTION_INFO"].ToJson()))
				subscriptionExpire[info.id] = info.expired_datetime;
		if (onDone != null)
			onDone();
	}

	/// <summary>Whether the shop sells a product holding the item (and in which category).</summary>
	public static bool IsSale(int itemId, out ShopCategory category)
	{
		category = ShopCategory.None;
		if (ShopPurchaseTable.Instance == null || ShopPurchaseTable.Instance.shopTableData == null)
			return false;
		foreach (KeyValuePair<ShopCategory, List<ShopBaseData>> pair in ShopPurchaseTable.Instance.shopTableData)
			foreach (ShopBaseData data in pair.Value)
			{
				int[] items = data.GetContainedItems();
				if (items == null || Array.IndexOf(items, itemId) < 0 || !OnSale(data))
					continue;
				category = pair.Key;
				return true;
			}
		return false;
	}

	public static bool IsSale(int itemId)
	{
		ShopCategory category;
		return IsSale(itemId, out category);
	}

	static bool OnSale(ShopBaseData data)
	{
		if (productInfo == null)
			return data.used;
		ShopProductData sale = productInfo.products.Find(p => p.productId == data.productID);
		return sale != null && sale.sale;
	}

	public static CRMConditionInfo GetCRMConditionInfo(int crmId)
	{
		List<CRMConditionInfo> list = PCDataManager.instance.crmList;
		return list == null ? null : list.Find(c => c.crm_id == crmId);
	}

	static readonly Dictionary<int, DateTime> subscriptionExpire = new Dictionary<int, DateTime>();

	public static DateTime GetSubscriptionExpiredDate(int productId)
	{
		DateTime date;
		return subscriptionExpire.TryGetValue(productId, out date) ? date : DateTime.MinValue;
	}

	/// <summary>Whether the subscription's expiry date is still ahead: the shop's subscription slot is sold out while it runs.</summary>
	public static bool IsSubscriptionExpired(int productId)
	{
		return GetSubscriptionExpiredDate(productId) > CommonUtil.UTCNow;
	}

	/// <summary>The CRM sales still open and not bought.</summary>
	public static List<CRMConditionInfo> GetAlarmItems(List<CRMConditionInfo> list)
	{
		if (list == null)
			return new List<CRMConditionInfo>();
		DateTime now = CommonUtil.UTCNow;
		return list.FindAll(c => !c.buy && c.expired_date > now);
	}

	public static bool CanShowCountDownAlarmPopup()
	{
		return !alarmShown && GetAlarmItems(PCDataManager.instance.crmList).Count > 0;
	}

	/// <summary>Shows the open CRM sales with their time left (UICountDownShopAlarmPopup).</summary>
	public static void ShowCountDownAlarmPopup()
	{
		alarmShown = true;
		Intent it = new Intent();
		it["ITEMS"] = GetAlarmItems(PCDataManager.instance.crmList);
		UIPopupUtil.ShowPopup("CountDownShopAlarmPopup", it, true);
	}

	/// <summary>Offers the first open CRM sale in its pack popup (once until the sales change).</summary>
	public static void ShowAlarmPopup(bool isAsync)
	{
		alarmShown = true;
		List<CRMConditionInfo> sales = GetAlarmItems(PCDataManager.instance.crmList);
		if (sales.Count == 0)
			return;
		int productId = sales[0].crm_id;
		UIPopupUtil.ShowCRMSlotPopup(productId, packageId => RequestPurchaseShopProduct(productId, null, packageId, 1, true), isAsync);
	}

	public static bool IsAdReady()
	{
		AdUnitData ad = AdTable.Instance.Get(AdManager.Name.RotationShop);
		return ad != null && AdManager.available && AdManager.instance.IsReady(ad.ID);
	}

	/// <summary>Seconds until the rotation shop's ad offer ends (with the rotation).</summary>
	public static float GetAdExpireTimeSecs()
	{
		if (productInfo == null)
			return 0f;
		return Math.Max(0f, (float)(productInfo.rotationExpireDate - CommonUtil.UTCNow).TotalSeconds);
	}
}
