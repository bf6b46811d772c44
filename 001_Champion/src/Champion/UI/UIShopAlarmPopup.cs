/*
 * Shows a popup of shop products, one for each CRM condition entry in the intent, and refreshes
 * each product's timer once a second. OnCreate reads "ITEMS" and "AUTO" and builds a slot for each
 * entry under the table. It marks each entry's id through NotificationExtension.CRM, subscribes to
 * purchase success and starts the UpdateTime coroutine. OnClose unsubscribes and stops that
 * coroutine. The openAuto flag picks the FIRST or BASE variant of each logged action, and
 * purchased suppresses the close log once a bought product was reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.Game;
using NorveVan;
using TelteRex;
using Evdebex.Shop;
using UnityEngine;

namespace Champion.UI
{
	public class UIShopAlarmPopup : UIPopupActivity
	{
		[SerializeField]
		private UIScrollView scrollView;

		[SerializeField]
		private UITable table;

		private List<CRMConditionInfo> items;

		private List<UIShopProductBase> products;

		private bool openAuto;

		private bool purchased;

		public override void OnCreate(Intent context)
		{
			openAuto = false;
			purchased = false;
			if (context != null)
			{
				if (context.Contains("ITEMS"))
				{
					items = context.GetValue<List<CRMConditionInfo>>("ITEMS");
				}
				if (context.Contains("AUTO"))
				{
					openAuto = context.GetValue<bool>("AUTO");
				}
			}
			// Without items or a table, nothing is built, logged or subscribed, and products stays
			// null.
			if (items == null || table == null)
			{
				return;
			}
			products = new List<UIShopProductBase>();
			foreach (CRMConditionInfo item in items)
			{
				ShopBaseData purchaseData = ShopPurchaseTable.Instance.GetPurchaseData(item.crm_id);
				UIShopProductBase product = UIShopProductBase.CreateSlot(table.gameObject, purchaseData.productID, ShopCategory.SPEND_MONEY);
				if (product != null)
				{
					product.Refresh();
					products.Add(product);
				}
				// The entry is marked even when its slot could not be created.
				NotificationExtension.CRM.Set(item.crm_id);
			}
			table.repositionNow = true;
			LogBase.ActionName _action = ((!openAuto) ? LogBase.ActionName.SHOP_ALARM_POPUP_OPEN_BASE : LogBase.ActionName.SHOP_ALARM_POPUP_OPEN_FIRST);
			LogManager.instance.UserAction(_action);
			GameManagerComponent<MaldivesPurchase>.instance.PurchaseSucceeded += OnPurchaseSucceeded;
			StartCoroutine("UpdateTime");
			AutoScroll();
		}

		private void AutoScroll()
		{
			// Scrolls only when the view moves horizontally and at least one slot exists. Moving
			// by the negated local position of the first slot brings that slot to the view origin,
			// and the bounds check then clamps the result.
			if (scrollView != null && scrollView.shouldMoveHorizontally && products != null && products.Count != 0)
			{
				Transform transform = products[0].transform;
				scrollView.MoveRelative(-transform.localPosition);
				scrollView.RestrictWithinBounds(true);
			}
		}

		private void OnPurchaseSucceeded(int productId)
		{
			CRMConditionInfo crmInfo = MonoSingleton<PCDataManager>.instance.GetCrmInfo(productId);
			// Only products whose CRM record reports bought are logged and counted; other ids are
			// ignored here.
			if (crmInfo != null && crmInfo.buy)
			{
				LogBase.ActionName _action = ((!openAuto) ? LogBase.ActionName.SHOP_PURCHASE_COMPLETE_PRODUCT_BASE : LogBase.ActionName.SHOP_PURCHASE_COMPLETE_PRODUCT_FIRST);
				LogManager.instance.UserAction(_action, productId.ToString());
				purchased = true;
			}
		}

		public override void OnClose()
		{
			if (GameManagerComponent<MaldivesPurchase>.available)
			{
				// Removing the handler stops a closed popup from receiving purchase callbacks.
				GameManagerComponent<MaldivesPurchase>.instance.PurchaseSucceeded -= OnPurchaseSucceeded;
			}
			if (!purchased)
			{
				LogBase.ActionName _action = ((!openAuto) ? LogBase.ActionName.SHOP_ALARM_POPUP_CLOSE_BASE : LogBase.ActionName.SHOP_ALARM_POPUP_CLOSE_FIRST);
				LogManager.instance.UserAction(_action);
			}
			StopCoroutine("UpdateTime");
		}

		/// <summary>
		/// Loops until OnClose stops it. OnCreate starts it only after products is built, so the
		/// list is non-null here.
		/// </summary>
		private IEnumerator UpdateTime()
		{
			while (true)
			{
				for (int i = 0; i < products.Count; i++)
				{
					products[i].UpdateTime();
				}
				yield return YieldInstructionCache.WaitForSeconds(1f);
			}
		}
	}
}
