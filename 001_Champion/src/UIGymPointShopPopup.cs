/*
 * Gym point shop popup. OnCreate requests shop data and, on success, builds the GYMPOINT category
 * under grid. It then sizes the scroll panel and drag collider to the content, refreshes the items
 * and shifts the panel by offsetX. A failed request shows the server error popup instead.
 */
using TelteRex;
using Evdebex.Shop;
using UnityEngine;

public class UIGymPointShopPopup : UIPopupActivity
{
	[SerializeField]
	private UILabelHelper _title;

	private UIShopOrder itemOrder;

	[SerializeField]
	private UIPanel scrollPanel;

	[SerializeField]
	private UIScrollView _scrollview;

	[SerializeField]
	private GameObject grid;

	[SerializeField]
	private float offsetX;

	[SerializeField]
	private float scrolPanelBuffer = 100f;

	public override void OnCreate(Intent it)
	{
		ShopService.RequestShopProductData((MaldivesResult result, ShopService.ShopProductInfo data) =>
		{
			if (result.isSuccess)
			{
				itemOrder = UIShopOrder.CreateCategory(grid, ShopCategory.GYMPOINT, data);
				CategoryRelocation();
				itemOrder.RefreshUI();
				SetPosition(offsetX);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	public override void OnOK()
	{
		base.OnOK();
	}

	/// <summary>
	/// Content no wider than the root's manual width counts as fitting: the width is raised to the
	/// manual width, scrolling is disabled and the collider is zeroed. For example, a manual width
	/// of 1280, content of 1800 and a buffer of 100 give extraWidth 620, a panel 2520 wide, and a
	/// collider 3180 wide centred at 950.
	/// </summary>
	private void CategoryRelocation()
	{
		Vector4 baseClipRegion = scrollPanel.baseClipRegion;
		float contentWidth = NGUIMath.CalculateRelativeWidgetBounds(scrollPanel.transform, scrollPanel.transform).size.x;
		UIRoot root = NGUITools.GetRoot(base.gameObject).GetComponent<UIRoot>();
		BoxCollider dragCollider = grid.GetComponent<BoxCollider>();
		bool fitsScreen = false;
		if (contentWidth <= (float)root.manualWidth)
		{
			fitsScreen = true;
			contentWidth = root.manualWidth;
		}
		float extraWidth = contentWidth - (float)root.manualWidth + scrolPanelBuffer;
		scrollPanel.SetRect(0f, 0f, (float)root.manualWidth + extraWidth * 2f, baseClipRegion.w);
		if (fitsScreen)
		{
			dragCollider.size = Vector3.zero;
			_scrollview.enabled = false;
		}
		else
		{
			dragCollider.size = new Vector3((float)(root.manualWidth * 2) + extraWidth, dragCollider.size.y, 0f);
			dragCollider.center = new Vector3(((float)root.manualWidth + extraWidth) / 2f, 0f - dragCollider.transform.localPosition.y, 0f);
			_scrollview.enabled = true;
		}
	}

	/// <summary>
	/// Moves the panel by positionX and the clip offset by the opposite amount, the pairing NGUI
	/// scroll views use, so the clip stays in place while the content shifts.
	/// </summary>
	private void SetPosition(float positionX)
	{
		scrollPanel.transform.localPosition = new Vector3(positionX, scrollPanel.transform.localPosition.y, 0f);
		scrollPanel.clipOffset = new Vector2(0f - positionX, 0f);
	}

	public override void OnCancel()
	{
		base.OnCancel();
	}

	public override void OnClose()
	{
	}
}
