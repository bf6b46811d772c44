/*
 * Builds and shows one tab of in-app products. On the first entry it reads the tab's rows from the
 * item table and keeps the first sales type, in SECRET, EVENT, NORMAL order, that has on-sale
 * items. It sorts those items and creates one list entry per eligible row under the grid. Each
 * entry that passes the empty-table check then scrolls to the product chosen through
 * UIInAppPanel's static selection, or else to the first entry. RefreshInAppItems re-reads purchase
 * counts for entries already built.
 */
using Evdebex.Database;
using Evdebex.GameItem;
using Evdebex.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIInAppTab : UITabActivity
{
    /// <summary>
    /// Tab key passed to the item table lookup.
    /// </summary>
    public int _TabIndex;

    public UIGrid grid;
    public UIScrollView scrollView;

    protected bool initialized = false;
    /// <summary>
    /// Local position where the scroll view started, captured once on the first scroll.
    /// </summary>
    protected Vector3? _scrollDatumPoint = null;

    protected List<InAppListItem> inAppList = new List<InAppListItem>();

    #region ItemOrderComparer
    class ItemOrderComparer : IComparer<InAppItemData>
    {
        #region IComparer<InAppItemData> Members
        /// <summary>
        /// On the sale tab, an item with a remaining count of 0 goes after one whose count is not
        /// 0; e.g. a with limit 2 and 2 bought against b with 1 left returns 1. In other cases, and
        /// when both or neither are at 0, items sort by their order value ascending.
        /// </summary>
        public int Compare(InAppItemData a, InAppItemData b)
        {
            if (a.tabIndex == 4)  //sale
            {
                // 턴수 판매의 isPurchaseLimit, PurchaseLimitCount 정보를 확인 한다.
                int planCompletedPurchaseCount = GameItemManager.instance.GetInappPurchaseCount(a.productID, a.productNo);
                int worldCompletedPurchaseCount = GameItemManager.instance.GetInappPurchaseCount(b.productID, b.productNo);

                int plannedNum = a.SaleLimitCount - planCompletedPurchaseCount;
                int worldNum = b.SaleLimitCount - worldCompletedPurchaseCount;

                if (plannedNum == 0 && worldNum != 0)   //0이 매진
                    return 1;

                if (plannedNum != 0 && worldNum == 0)   //0이 매진
                    return -1;

            }

            return a.order.CompareTo(b.order);
        }
        #endregion
    }
    #endregion

    #region UIInAppTab Methods
    public override void OnEnterPanel()
    {
        if (initialized == false)
        {
            List<InAppItemData> itemDataList = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItems((short)_TabIndex);

            // Returning before initialized is set means the table is read again on the next entry,
            // and no scroll runs.
            if (itemDataList == null || itemDataList.Count == 0)
            {
                return;
            }

            // Only the first sales type with any matching item is shown; the break after the inner
            // loop skips the rest.
            foreach (SalesType type in SalesTypes)
            {
                List<InAppItemData> salesList = FindItems(itemDataList, type);
                if (salesList == null || salesList.Count == 0)
                {
                    continue;
                }

                salesList.Sort(_ItemOrderComp);
                for (int idx = 0; idx < salesList.Count; ++idx)
                {
                    if (null == salesList[idx])
                    {
                        continue;
                    }

                    if (!salesList[idx].active)
                    {
                        continue;
                    }

                    // While a game is running, items not flagged for in-game sale are skipped.
                    if (GameManager.playing)
                    {
                        if (!salesList[idx].activeInGame)
                        {
                            continue;
                        }
                    }

                    // Bill items appear only in the market this build is configured for.
                    if (salesList[idx].isBill && salesList[idx].MarketType != Champion.Util.Configuration.Market)
                    {
                        continue;
                    }

                    InAppListItem comp = InAppListItem.Create(salesList[idx].PrefabName, grid.gameObject, salesList[idx]) as InAppListItem;
                    if (comp != null)
                    {
                        inAppList.Add(comp);
                    }
                }

                break;
            }

            grid.Reposition();//정렬

            initialized = true;
        }

        StartCoroutine(ScrollSelectedIAPObject());
    }

    /// <summary>
    /// Waits one frame before reading positions and scrolling.
    /// </summary>
    private IEnumerator ScrollSelectedIAPObject()
    {
        yield return null;

        // 시작점 저장.
        if (!_scrollDatumPoint.HasValue)
            _scrollDatumPoint = scrollView.transform.localPosition;

        // Defaults to the first entry; a match on goods type or product type replaces it.
        GameObject selectIAPObject = null;
        if (inAppList != null && inAppList.Count > 0)
        {

            if (inAppList.Count > 0)
                selectIAPObject = inAppList[0].gameObject;

            // 타입으로 검색 하던가, 제품번호로 검색 하던가..
            for (int idx = 0; idx < inAppList.Count; ++idx)
            {
                if (inAppList[idx] == null)
                    continue;

                if (inAppList[idx].itemData.GoodsType == UIInAppPanel.selectIAPGoodsType 
                    || (!string.IsNullOrEmpty(UIInAppPanel.selectProductType) && inAppList[idx].ProductType.Equals(UIInAppPanel.selectProductType)))
                {
                    selectIAPObject = inAppList[idx].gameObject;
                    // The selection is cleared after a match, so later entries to the tab fall
                    // back to the first item.
                    UIInAppPanel.selectProductType       = string.Empty;
                    UIInAppPanel.selectIAPGoodsType      = Evdebex.GameItem.eIAPGoodsType.INVALID;
                    break;
                }
            }
        }

        if (scrollView != null && selectIAPObject != null)
        {
            scrollView.NaturalHorizontalMove(selectIAPObject.transform);
        }
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Re-reads purchase counts so the sale counters and sold-out images show new purchases without
    /// rebuilding the list.
    /// </summary>
    public void RefreshInAppItems()
    {
        for ( int idx = 0; idx < inAppList.Count; ++idx )
        {
            inAppList[idx].UpdateItemRemainSaleCount();
            inAppList[idx].UpdateSoldoutImage();
        }
    }

    #endregion
    #region Static Members
    /// <summary>
    /// Priority order used to choose which sales type the tab shows.
    /// </summary>
    private static SalesType[] SalesTypes = new SalesType[]{
        SalesType.SECRET,
        SalesType.EVENT,
        SalesType.NORMAL,
    };

    private static ItemOrderComparer _ItemOrderComp = new ItemOrderComparer();

    #endregion
    #region Static Methods
    /// <summary>
    /// Returns a new list of rows of the given type, empty for null or empty input. Non-bill rows
    /// must have an integer product ID and be on sale.
    /// </summary>
    private List<InAppItemData> FindItems(List<InAppItemData> items, SalesType type)
    {
        List<InAppItemData> resultItems = new List<InAppItemData>();
        if (items == null || items.Count == 0)
        {
            return resultItems;
        }

        for (int idx = 0; idx < items.Count; ++idx)
        {
            if (null == items[idx] || items[idx].salesType != type)
            {
                continue;
            }

            if (!items[idx].isBill && !GameItemManager.IsOnSale(int.Parse(items[idx].productID)))
            {
                continue;
            }

            resultItems.Add(items[idx]);
        }

        return resultItems;
    }
    #endregion
}
