/*
 * Builds a scrollable list of the current market's weekly-subscription items and scrolls to the
 * one whose goods type matches the type selected in UIInAppPanel. The list is built only on the
 * first OnCreate that finds items, while the scroll coroutine runs on every later OnCreate.
 * OnUpdate closes the popup once the subscription status is no longer NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Champion.Util;
using Evdebex.GameItem;
using Evdebex.Xml;

public class UISubscriptionPopup : UIPopupActivity 
{
	[SerializeField] private UIGrid grid = null;
	[SerializeField] private UIScrollView scrollView = null;

	private List<InAppListItem> inAppList = new List<InAppListItem>();
	protected bool initialized;
	protected Vector3? _scrollDatumPoint = null;

	/// <summary>
	/// Sales types are tried in this order, and only the first one that yields items is shown.
	/// </summary>
	private static SalesType[] SalesTypes = new SalesType[3] { SalesType.SUBSCRIPTION, SalesType.HOT, SalesType.NONE };
	static ItemOrderComparer _ItemOrderComp = new ItemOrderComparer ();

	#region Activity & Life cycles
	public override void OnCreate(Intent it)
	{
		if (!initialized) 
		{
			var items = new List<InAppItemData> ();
			foreach (KeyValuePair<KeyValuePair<string, int>, InAppItemData> pair in InAppItemTable.Items) 
			{
				if(Configuration.Market == pair.Value.MarketType)
				{
					if(pair.Value.GoodsType == eIAPGoodsType.WEEKLY_SUBSCRIPTION)
					{
						items.Add(pair.Value);
					}
				}
			}

			// Returning here leaves initialized false, so a later OnCreate retries, and no scroll
			// coroutine starts.
			if (null == items || 0 == items.Count) {
				return;
			}
			
			foreach (SalesType type in SalesTypes) 
			{
				List<InAppItemData> contents = FindItems (items, type);
				
				if (null == contents || 0 == contents.Count) {
					continue;
				}
				
				contents.Sort(_ItemOrderComp);

				for ( int i=0; i < contents.Count; ++i )
				{
					if(!contents[i].active) 
						continue;

					if(contents[i].isBill && contents[i].MarketType != Configuration.Market)
						continue;

					InAppListItem item = InAppListItem.Create(contents[i].PrefabName, grid.gameObject, contents[i]);

					if(item != null)
						inAppList.Add(item);
				}
				
				break;
			}

			grid.Reposition();	
			initialized = true;
		}

		StartCoroutine(ScrollSelectedIAPObject());
	}

	IEnumerator ScrollSelectedIAPObject()
	{
		// Waits one frame before reading the scroll view and item positions.
		yield return null;

		// The starting position is stored only once, so later scrolls are measured from it rather
		// than from wherever the view was left; for example, with a start x of 0 and an item at x
		// 400, the target x is -400.
		if(!_scrollDatumPoint.HasValue)
		{
			_scrollDatumPoint = scrollView.transform.localPosition;
		}

		GameObject selectIAPObject = null;

		if(inAppList != null && inAppList.Count > 0)
		{
			foreach(InAppListItem iapListItem in inAppList)
			{
				if(iapListItem.itemData.GoodsType == UIInAppPanel.selectIAPGoodsType)
				{
					selectIAPObject = iapListItem.gameObject;
					break;
				}
			}
		}

		if(scrollView != null && selectIAPObject != null)
		{
			Vector3 goPosition = _scrollDatumPoint.Value - new Vector3 (selectIAPObject.transform.localPosition.x, 0f, 0f);
			SpringPanel.Begin (scrollView.gameObject, goPosition, 3f);
		}
	}

	List<InAppItemData> FindItems(List<InAppItemData> items, SalesType type)
	{
		List<InAppItemData> result = new List<InAppItemData>();
		if (null == items || 0 == items.Count) {
			return result;
		}
		
		foreach (InAppItemData data in items) {
			if (data.salesType != type) {
				continue;
			}
			
			// Non-bill items must be on sale, and their productID is parsed as an int for that
			// check.
			if (!data.isBill && !GameItemManager.IsOnSale(int.Parse(data.productID))) {
				continue;
			}
			
			result.Add(data);
		}
		
		return result;
	}

	public override void OnClose()
	{

	}

	public override void OnUpdate()
	{
		if (MonoSingleton<GameItemManager>.instance.inappSubscriptionStatus != (int)eSubscriptionStatus.NONE) {
			OnCancel();
		}
	}
	#endregion

	#region ButtonCallback
	public void OnWithdrawal()
	{
		MonoSingleton<NorveVan.NorveVanClient>.instance.OpenWithdraw ();
	}
	#endregion

	private class ItemOrderComparer : IComparer<InAppItemData> {

		/// <summary>
		/// Sorts in ascending order by the order field, and ties compare as equal.
		/// </summary>
		public int Compare (InAppItemData a, InAppItemData b) {
			return a.order.CompareTo(b.order);
		}
	}
}
