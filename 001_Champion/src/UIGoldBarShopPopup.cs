/*
 * Shows the gold bar shop as a horizontally scrolling popup. OnCreate requests shop product data
 * from the server. On success it builds one category's products under grid, sizes the scroll panel
 * and drag collider to the content width, refreshes the items and offsets the panel. On failure it
 * shows the standard server-failure popup instead. An optional close callback from the intent runs
 * in OnClose.
 */
using System;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Shop;
using UnityEngine;

public class UIGoldBarShopPopup : UIPopupActivity
{
    //=========================================================================
    // UIView
    //=========================================================================

    [SerializeField]
    private UILabelHelper _title;

    private UIShopOrder itemOrder;

    [SerializeField] private UIPanel scrollPanel;
    [SerializeField] private UIScrollView _scrollview;
    [SerializeField] private GameObject grid;
    [SerializeField] private float scrolPanelBuffer = 100f;

    //=========================================================================
    // local variables
    //=========================================================================

    private OnClickAction _onNextCallback;
    private Action _onClose = null;
    //=========================================================================
    // UIPopupActivity Interfaces
    //=========================================================================
    public override void OnCreate(Intent it)
    {
        if (it.Contains("OnCloseGoldBarShop"))
        {
            // The as cast yields null when the stored value is not a System.Action, and then
            // nothing runs on close.
            this._onClose = it["OnCloseGoldBarShop"] as System.Action;
        }

        //Shop Order 생성
        ShopService.RequestShopProductData((result, data) =>
        {
            if (result.isSuccess)
            {
                itemOrder = UIShopOrder.CreateCategory(grid, ShopCategory.MarlboroPack, data);

                CategoryRelocation();

                itemOrder.RefreshUI();
                // Positioning runs after CategoryRelocation so the offset applies to the already
                // resized panel.
                this.SetPosition((-300f));
            }
            else
                UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
        });
    }

    public override void OnOK()
    {
        if (_onNextCallback != null)
        {
            _onNextCallback();
        }

        base.OnOK();
    }

    //스크롤뷰의 콜리더와 스크롤패널 정리
    private void CategoryRelocation()
    {
        Vector4 oriPanelClipRegion = scrollPanel.baseClipRegion;
        float allwidth = NGUIMath.CalculateRelativeWidgetBounds(scrollPanel.transform, scrollPanel.transform).size.x;
        UIRoot root = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>();
        BoxCollider coll = grid.GetComponent<BoxCollider>();
        bool isOneItem = false;

        // Content no wider than the root's design width fits on screen, so the width is raised to
        // match it and scrolling is turned off below.
        if (allwidth <= root.manualWidth)
        {
            isOneItem = true;
            allwidth = root.manualWidth;
        }

        // Example with a 1280 design width and buffer 100: content 2000 wide gives distance 820, a
        // 2920 wide panel and a 3380 wide collider centred at x 1050. Content 1000 wide gives
        // distance 100, a 1480 wide panel and a zero-size collider.
        float distance = allwidth - root.manualWidth + scrolPanelBuffer;

        scrollPanel.SetRect(0, 0, root.manualWidth + distance * 2, oriPanelClipRegion.w);

        if (isOneItem)
        {
            coll.size = Vector3.zero;
            _scrollview.enabled = false;
        }
        else
        {
            coll.size = new Vector3(root.manualWidth * 2 + distance, coll.size.y, 0f);
            coll.center = new Vector3((root.manualWidth + distance) / 2f, -coll.transform.localPosition.y, 0f);
            _scrollview.enabled = true;
        }
    }

    private void SetPosition(float positionX)
    {
        //스크롤패널 세팅
        scrollPanel.transform.localPosition = new Vector3(positionX, scrollPanel.transform.localPosition.y, 0);
        // The panel moves by positionX and the clip offset by the opposite amount. This keeps the
        // clipped window fixed on screen while the content inside shifts.
        scrollPanel.clipOffset = new Vector2(-positionX, 0);
    }

    //=========================================================================
    // UIModalDialog Interfaces
    //=========================================================================
    public override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnClose()
    {
        if (_onClose != null)
        {
            _onClose();
        }
    }
}
