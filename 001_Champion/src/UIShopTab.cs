/*
 * One shop tab that lays out a horizontally scrollable row of category blocks. Order data is added
 * first through AddShopOrderData and kept sorted by OrderNo. The first OnEnterPanel requests
 * product data from ShopService, and a successful reply builds one UIShopOrder per order entry. It
 * then positions the blocks, sizes the scroll panel and drag collider, and starts a
 * once-per-second timer coroutine. Later entries only redo the layout and restart the timer. When
 * any order entry carries an animation name, a render texture sits before the categories and extra
 * left offsets apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelteRex;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Common;

public class UIShopTab : UITabActivity
{
	[SerializeField]
	private float baseOffsetX = -900.0f;
	[SerializeField]
	private float orderListOffsetX = 450.0f;
	[SerializeField]
	private float renderTextureOffsetX = -450.0f;
	[SerializeField]
	private float categoryInterval = 30.0f;
	[SerializeField]
	private float npcLeftBlank = 300.0f;
	[SerializeField]
	private float scrolPanelBuffer = 100.0f;

	[SerializeField]
	private UIPanel scrollPanel;
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private GameObject grid;

	private bool isInitialized = false;
	private bool isRequesting = false;
	/// <summary>
	/// Holds the first non-empty animation name in the sorted list. It stays empty until one is
	/// found, so the getter rescans the list on every call until then.
	/// </summary>
	private string _animation;

	private List<ShopOrderData> orderDataList = new List<ShopOrderData>();
	private List<UIShopOrder> shopOrderList = new List<UIShopOrder>();
	private UIShopPanel.OnScrollToCategory onScrollToCategory;

	/// <summary>
	/// These offsets drop to zero when no entry has an animation, which removes the space kept for
	/// the render texture. With the defaults, ResetOffsetX is -900 - (-450) = -450 with an
	/// animation and -900 without.
	/// </summary>
	private float NPCLeftBlank { get { return HasAnimation ? npcLeftBlank : 0; } }
	private float RenderTextureOffsetX { get { return HasAnimation ? renderTextureOffsetX : 0.0f; } }
	private float ResetOffsetX { get { return baseOffsetX - RenderTextureOffsetX; } }

	public float PositionX { get { return scrollPanel.transform.localPosition.x; } }
	public string Animation
	{
		get
		{
			if (string.IsNullOrEmpty(_animation))
			{
				for (var i = 0; i < orderDataList.Count; ++i)
				{
					var orderData = orderDataList[i];
					if (!string.IsNullOrEmpty(orderData.Animation))
					{
						_animation = orderData.Animation;
						break;
					}
				}
			}

			return _animation;
		}
	}
	private bool HasAnimation { get { return !string.IsNullOrEmpty(Animation); } }

	public ShopOrderData GetFirstOrderData()
	{
		if (orderDataList.Count > 0)
		{
			return orderDataList[0];
		}

		return null;
	}

	private void OnResultRequestShopProductData(MaldivesResult result, ShopService.ShopProductInfo productInfo)
	{
		// The flag is cleared before the result is checked, so a failed request lets the next
		// OnEnterPanel try again.
		isRequesting = false;
		if (result.isSuccess)
		{
			if (productInfo != null)
			{
				// A successful reply with null product info leaves the tab uninitialised, so the
				// next entry requests the data again.
				Init(productInfo);
			}
		}
		else
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
		}
	}

	private void Init(ShopService.ShopProductInfo productInfo)
	{
		foreach (var orderData in orderDataList)
		{
			// A null return is skipped, so shopOrderList can hold fewer entries than
			// orderDataList.
			var shopOrder = UIShopOrder.CreateCategory(grid, orderData.gearItemType, productInfo);
			if (shopOrder != null)
			{
				shopOrderList.Add(shopOrder);
			}
		}

		// Passes a callback that was stored before any orders existed on to the newly built
		// orders.
		SetOnScrollToCategory(onScrollToCategory);
		CategoryRelocation();
		AllRefresh();
		// The coroutine is started by name so that OnLeavePanel can stop it by the same name.
		StartCoroutine("UpdateTime");

		isInitialized = true;
	}

	public void AddShopOrderData(ShopOrderData orderData)
	{
		orderDataList.Add(orderData);
		// Sorting after each add keeps the list in OrderNo order whatever the insertion order.
		// List.Sort is not stable, so entries with equal OrderNo may trade places.
		orderDataList.Sort((data1, data2) => data1.OrderNo.CompareTo(data2.OrderNo));
	}

	public void AttachRenderTexture(SimpleRenderTexture renderTexture)
	{
		renderTexture.transform.SetParent(grid.transform);
		// Making it the first sibling keeps it ahead of the category blocks in the grid.
		renderTexture.transform.SetAsFirstSibling();
		renderTexture.transform.localPosition = new Vector3(RenderTextureOffsetX, renderTexture.transform.localPosition.y, 0);

		if (string.IsNullOrEmpty(Animation))
		{
			renderTexture.gameObject.SetActive(false);
		}
		else
		{
			renderTexture.PlayAnimation(Animation);
			renderTexture.gameObject.SetActive(true);
		}
	}

	public void SetOnScrollToCategory(UIShopPanel.OnScrollToCategory onScrollToCategory)
	{
		this.onScrollToCategory = onScrollToCategory;
		for (var i = 0; i < shopOrderList.Count; ++i)
		{
			shopOrderList[i].SetOnScrollToCategory(onScrollToCategory);
		}
	}

	private void CategoryRelocation()
	{
		// Each category starts where the previous one ended, plus categoryInterval. For example,
		// with the default values and widths of 600 and 400, the blocks land at x = 450 and 1080,
		// and the next would start at 1510.
		var categoryOffsetX = orderListOffsetX;

		for (var i = 0; i < shopOrderList.Count; ++i)
		{
			var shopOrder = shopOrderList[i];

			shopOrder.transform.localPosition = new Vector3(categoryOffsetX, 0, 0);
			categoryOffsetX += (shopOrder.categoryWidth + categoryInterval);
		}

		var clipRegion = scrollPanel.baseClipRegion;
		var bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollPanel.transform, scrollPanel.transform);
		// Content width, less the NPC blank when there is an animation.
		var w = bounds.size.x - NPCLeftBlank;

		UIRoot uiRoot = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		BoxCollider collider = grid.GetComponent<BoxCollider>();

		bool needBlock = false;
		// Content no wider than the root's manual width is padded out to that width, and dragging
		// is turned off.
		if (w <= uiRoot.manualWidth)
		{
			needBlock = true;
			w = uiRoot.manualWidth;
		}

		// extraWidth is how far the content passes the screen width, plus the buffer. For example,
		// manualWidth 1280, w 2000 and buffer 100 give 820, making the panel 1280 + 1640 = 2920
		// wide. Content that fits gives an extraWidth equal to the buffer alone.
		var extraWidth = (w - uiRoot.manualWidth) + scrolPanelBuffer;
		scrollPanel.SetRect(0.0f, 0.0f, uiRoot.manualWidth + (extraWidth * 2.0f), clipRegion.w);			// Left, Bottom, width, height. Left, Bottom 기준으로 Width 값이 늘어남

		if (needBlock)
		{
			// dragble collider를 막는다
			collider.size = Vector3.zero;
			scrollView.enabled = false;
		}
		else
		{
			collider.size = new Vector3((uiRoot.manualWidth * 2) + extraWidth, uiRoot.manualHeight);
			// A y center of -localPosition.y cancels the grid's own vertical offset, so the
			// collider lines up with its parent's origin.
			collider.center = new Vector3(((uiRoot.manualWidth + extraWidth) / 2.0f) + RenderTextureOffsetX, -collider.transform.localPosition.y, 0);
			scrollView.enabled = true;
		}
	}

	private void AllRefresh()
	{
		shopOrderList.ForEach(o => o.RefreshUI());
	}

	public void AutoScroll(ShopCategory type)
	{
		UIScrollView scrollView = scrollPanel.GetComponent<UIScrollView>();
		if (scrollView == null || shopOrderList.Count <= 0)
		{
			return;
		}

		// categoryX stays 0, so the target is simply the negated x of the matching block: a block
		// at 1080 springs to -1080. Each match starts a spring, and the last match sets the final
		// target.
		float categoryX = 0.0f;

		foreach (var order in shopOrderList)
		{
			if (order.categoryType == type)
			{
				float moveX = (order.transform.localPosition.x * -1) - categoryX;
				SpringPanel.Begin(scrollView.gameObject, new Vector3(moveX, 0, 0), 20.0f);
			}
		}
	}

	public void ResetPosition()
	{
		SetPosition(ResetOffsetX);
	}

	public void SetPosition(float positionX)
	{
		scrollPanel.transform.localPosition = new Vector3(positionX, scrollPanel.transform.localPosition.y);
		// The clip offset moves opposite to the panel, so the visible region stays in place while
		// the content shifts. The NPC blank pushes the region further left.
		scrollPanel.clipOffset = new Vector2(-positionX - NPCLeftBlank, 0.0f);
	}

	IEnumerator UpdateTime()
	{
		while (true)
		{
			shopOrderList.ForEach(o => o.UpdateTime());

			// Runs until OnLeavePanel stops it by name, updating each order's time once per
			// second.
			yield return YieldInstructionCache.WaitForSeconds(1.0f);
		}
	}

	public override void OnClose() { }

	public override void OnEnterPanel()
	{
		if (!isInitialized)
		{
			// Stops a second request from going out while a reply is still pending.
			if (!isRequesting)
			{
				isRequesting = true;
				ShopService.RequestShopProductData(OnResultRequestShopProductData);
			}
		}
		else
		{
			CategoryRelocation();
			StartCoroutine("UpdateTime");
		}

		UIScrollView scrollView = scrollPanel.GetComponent<UIScrollView>();
		// Springs back to the reset offset on every entry, even before any product data has
		// arrived.
		SpringPanel.Begin(scrollView.gameObject, new Vector3(ResetOffsetX, 0, 0), 20.0f);
	}

	public override void OnLeavePanel()
	{
		StopCoroutine("UpdateTime");
	}
}
