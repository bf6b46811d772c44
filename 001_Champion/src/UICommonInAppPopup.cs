/*
 * Lists purchasable in-app products for an app ID and scrolls to the one matching the panel's
 * selected goods type. On the first OnCreate it loads the table items and keeps only the first
 * sales type, in the order reserved, normal, best, that has on-sale entries. It sorts those
 * entries by order and spawns a list item for each active one allowed in this market. Later
 * OnCreate calls skip the build and only set the title and scroll again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;

public class UICommonInAppPopup : UIPopupActivity
{
	private class ItemOrderComparer : IComparer<InAppItemData>
	{
		public int Compare(InAppItemData a, InAppItemData b)
		{
			return a.order.CompareTo(b.order);
		}
	}

	private static SalesType[] SalesTypes = new SalesType[3]
	{
		SalesType.RESERVED,
		SalesType.NORMAL,
		SalesType.BEST
	};

	private static ItemOrderComparer _ItemOrderComp = new ItemOrderComparer();

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UILabel title;

	protected bool initialized;

	private List<InAppListItem> inAppList = new List<InAppListItem>();

	protected Vector3? _scrollDatumPoint;

	public override void OnCreate(Intent it)
	{
		int appId = (int)it["APP_ID"];
		if (!initialized)
		{
			List<InAppItemData> items = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItems((short)appId);
			if (items == null || items.Count == 0)
			{
				return;
			}
			// Because of the break after the first non-empty list, any qualifying RESERVED item
			// means no NORMAL or BEST item is shown.
			foreach (SalesType type in SalesTypes)
			{
				List<InAppItemData> list = FindItems(items, type);
				if (list != null && list.Count != 0)
				{
					list.Sort(_ItemOrderComp);
					for (int j = 0; j < list.Count; j++)
					{
						// Billed items appear only when their market matches the configured one;
						// unbilled items appear in any market.
						if (list[j].active && (!list[j].isBill || list[j].MarketType == Champion.Util.Configuration.Market))
						{
							InAppListItem inAppListItem = InAppListItem.Create(list[j].PrefabName, grid.gameObject, list[j]);
							if (inAppListItem != null)
							{
								inAppList.Add(inAppListItem);
							}
						}
					}
					break;
				}
			}
			grid.Reposition();
			initialized = true;
		}
		// App ID 0 uses the cash product title; any other ID uses the gold one.
		string titleKey = ((appId != 0) ? "Popup_GoldProductList_Title" : "Popup_CashProductList_Title");
		if (title != null)
		{
			title.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, global::Evdebex.StringTable.StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem(titleKey);
		}
		StartCoroutine(ScrollSelectedIAPObject());
	}

	/// <summary>
	/// Waits one frame, records the scroll view's position once, then springs the view by minus the
	/// selected item's x, so that item lands at the recorded position.
	/// </summary>
	private IEnumerator ScrollSelectedIAPObject()
	{
		yield return null;
		if (!_scrollDatumPoint.HasValue)
		{
			_scrollDatumPoint = scrollView.transform.localPosition;
		}
		GameObject selectIAPObject = null;
		if (inAppList != null && inAppList.Count > 0)
		{
			foreach (InAppListItem inAppItem in inAppList)
			{
				if (inAppItem.itemData.GoodsType == UIInAppPanel.selectIAPGoodsType)
				{
					selectIAPObject = inAppItem.gameObject;
					break;
				}
			}
		}
		if (scrollView != null && selectIAPObject != null)
		{
			Vector3 end = _scrollDatumPoint.Value - new Vector3(selectIAPObject.transform.localPosition.x, 0f, 0f);
			SpringPanel.Begin(scrollView.gameObject, end, 3f);
		}
	}

	private List<InAppItemData> FindItems(List<InAppItemData> items, SalesType type)
	{
		List<InAppItemData> list = new List<InAppItemData>();
		if (items == null || items.Count == 0)
		{
			return list;
		}
		foreach (InAppItemData item in items)
		{
			if (item.salesType != type)
			{
				continue;
			}
			if (!item.isBill && !GameItemManager.IsOnSale(int.Parse(item.productID)))
			{
				continue;
			}
			list.Add(item);
		}
		return list;
	}

	public override void OnClose()
	{
	}

	public void OnWithdrawal()
	{
		MonoSingleton<NorveVan.NorveVanClient>.instance.OpenWithdraw();
	}
}
