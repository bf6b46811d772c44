/*
 * Builds and drives one shop category section. CreateCategory loads the prefab and calls Init,
 * which stores the category and its expiry and places the grid. It then calls CreateSlot and, once
 * slots exist, SetRemainTime. CreateSlot chooses the product source by category, skips closed or
 * unused entries, and sizes the grid from a per-category layout table. That table is rebuilt from
 * the serialized list after deserialization. The rotation category also gets a countdown and an ad
 * button; OnAdReward uses it to ask the server for new rotation products and rebuilds the slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.Advertisement;
using Champion.UI.Advertisement;
using Champion.Util;
using Evdebex;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;

public class UIShopOrder : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// One inspector row of layout per category. A zero cellWidth or cellHeight falls back to the
    /// slot's own size in SetProductSize, and columnLimit becomes the grid's maxPerLine.
    /// </summary>
    [Serializable]
    public struct GridOffsetData
    {
        public ShopCategory category;

        public Vector2 gridOffset;

        public int cellWidth;

        public int cellHeight;

        public int columnLimit;
    }

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private GameObject timeRoot;

    [SerializeField]
    private UILabelHelper labelTime;

    [SerializeField]
    private List<GridOffsetData> gridOffsetDatas;

    /// <summary>
    /// Filled in OnAfterDeserialize; if the list has two entries for one category, the later one
    /// wins.
    /// </summary>
    private Dictionary<ShopCategory, GridOffsetData> gridOffsetTable;

    [SerializeField]
    private UIAdButton buttonAd;

    private ShopCategory shopCategory;

    private List<UIShopProductBase> productList = new List<UIShopProductBase>();

    /// <summary>
    /// DateTime.MinValue is read as "no expiry" by SetRemainTimeObject, which then leaves the time
    /// root hidden.
    /// </summary>
    private DateTime expiredDateTime;

    /// <summary>
    /// Grows by each created slot's cell width in SetProductSize and is zeroed by RemoveProductAll.
    /// </summary>
    private int slotTotalWidth;

    public int productCount
    {
        get
        {
            return (productList != null) ? productList.Count : 0;
        }
    }

    /// <summary>
    /// Rotation reports half the summed width; e.g. three slots 200 wide sum to 600, so 300 is
    /// returned. Other categories return the full sum.
    /// </summary>
    public int categoryWidth
    {
        get
        {
            if (categoryType == ShopCategory.ROTATION)
            {
                return slotTotalWidth / 2;
            }
            return slotTotalWidth;
        }
    }

    public ShopCategory categoryType
    {
        get
        {
            return shopCategory;
        }
    }

    /// <summary>
    /// Returns null if the prefab does not load, the component is missing, Init fails, or no slot
    /// was created. Only in the last case is the new object destroyed here.
    /// </summary>
    public static UIShopOrder CreateCategory(GameObject parent, ShopCategory category, ShopService.ShopProductInfo productInfo)
    {
        GameObject original = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ShopOrder"));
        if (original == null)
        {
            return null;
        }
        GameObject orderObject = GameObjectUtils.AttatchObject(parent.transform, original);
        UIShopOrder shopOrder = orderObject.GetComponent<UIShopOrder>();
        if (shopOrder == null || !shopOrder.Init(category, productInfo))
        {
            return null;
        }
        // Must follow Init, because the slot source and IsClose both branch on the shopCategory
        // stored there.
        shopOrder.CreateSlot(productInfo);
        if (shopOrder.productCount == 0)
        {
            NGUITools.Destroy(orderObject);
            return null;
        }
        shopOrder.SetRemainTime();
        return shopOrder;
    }

    /// <summary>
    /// Rotation, CRM and EVENT use their own lists when present. If their source is null, they fall
    /// through to the last branch, which reads the purchase table filtered and ordered by the
    /// server product list.
    /// </summary>
    private void CreateSlot(ShopService.ShopProductInfo productInfo)
    {
        if (shopCategory == ShopCategory.ROTATION && productInfo.GetRotationProductList() != null)
        {
            // The identity lambda only upcasts each RotationProductData to ShopBaseData.
            List<ShopBaseData> baseDataList = productInfo.GetRotationProductList().ConvertAll<ShopBaseData>((RotationProductData data) => data);
            CreateSlot(baseDataList);
        }
        else if (shopCategory == ShopCategory.CRM && MonoSingleton<PCDataManager>.instance.crmData != null)
        {
            CreateSlot(MonoSingleton<PCDataManager>.instance.crmData);
        }
        else if (shopCategory == ShopCategory.EVENT && MonoSingleton<PCDataManager>.instance.crmEventData != null)
        {
            CreateSlot(MonoSingleton<PCDataManager>.instance.crmEventData);
        }
        else
        {
            List<ShopBaseData> tableDataList = null;
            List<ShopProductData> shopProductList = productInfo.GetShopProductList(shopCategory);
            ShopPurchaseTable.Instance.shopTableData.TryGetValue(categoryType, out tableDataList);
            CreateSlot(tableDataList, shopProductList);
        }
        Reposition();
    }

    /// <summary>
    /// A null base list creates nothing and leaves the grid's maxPerLine untouched. With a server
    /// list, slots follow its order; without one, table order is kept.
    /// </summary>
    private void CreateSlot(List<ShopBaseData> baseDataList, List<ShopProductData> productDataList = null)
    {
        if (baseDataList == null)
        {
            return;
        }
        if (productDataList != null)
        {
            // Copied so RemoveAll and Sort do not change the list held in ShopPurchaseTable.
            baseDataList = new List<ShopBaseData>(baseDataList);
            // Drops table entries whose product id is absent from the server list.
            baseDataList.RemoveAll((ShopBaseData baseData) => !productDataList.Exists((ShopProductData productData) => productData.productId == baseData.productID));
            // Orders by the matching server entry's order field; e.g. orders 3 and 1 put the
            // second entry first. Every Find succeeds here because RemoveAll left only matched
            // ids.
            baseDataList.Sort((ShopBaseData baseData1, ShopBaseData baseData2) => productDataList.Find((ShopProductData productData) => productData.productId == baseData1.productID).order.CompareTo(productDataList.Find((ShopProductData productData) => productData.productId == baseData2.productID).order));
        }
        foreach (ShopBaseData baseData in baseDataList)
        {
            if (!baseData.used)
            {
                continue;
            }
            if (IsClose(baseData))
            {
                continue;
            }
            ShopProductData shopProductData;
            // A server entry supplies the slot's data; otherwise a fresh ShopProductData carrying
            // only the product id is used.
            if (productDataList != null)
            {
                shopProductData = productDataList.Find((ShopProductData data) => data.productId == baseData.productID);
            }
            else
            {
                shopProductData = new ShopProductData();
                shopProductData.productId = baseData.productID;
            }
            UIShopProductBase product = UIShopProductBase.CreateSlot(grid.gameObject, shopProductData, shopCategory);
            if (product != null)
            {
                AddProduct(product);
                // Each slot overwrites the grid's cell size, so the grid ends up with the last
                // slot's size.
                SetProductSize(product);
            }
        }
        SetGridMaxPerLine();
    }

    private void RemoveProductAll()
    {
        productList.Clear();
        slotTotalWidth = 0;
        if (grid != null)
        {
            List<Transform> childList = grid.GetChildList();
            if (childList != null)
            {
                foreach (Transform item in childList)
                {
                    // Deactivated before SafeDestroy so the slot disappears at once.
                    item.gameObject.SetActive(false);
                    GameObjectUtils.SafeDestroy(item.gameObject);
                }
            }
        }
    }

    private bool Init(ShopCategory category, ShopService.ShopProductInfo productInfo)
    {
        if (productInfo == null)
        {
            return false;
        }
        shopCategory = category;
        expiredDateTime = productInfo.GetExpireDateTime(shopCategory);
        // Stays hidden unless SetRemainTime later finds a rotation expiry.
        timeRoot.SetActive(false);
        SetGridOffset();
        return true;
    }

    public void SetOnScrollToCategory(UIShopPanel.OnScrollToCategory onScrollToCategory)
    {
        for (int i = 0; i < productList.Count; i++)
        {
            productList[i].SetOnScrollToCategory(onScrollToCategory);
        }
    }

    public void RefreshUI()
    {
        productList.ForEach(delegate(UIShopProductBase o)
        {
            o.Refresh();
        });
    }

    public void UpdateTime()
    {
        UpdateCategoryTime();
        for (int i = 0; i < productList.Count; i++)
        {
            productList[i].UpdateTime();
        }
    }

    /// <summary>
    /// True means the slot must not be shown. CRM closes when its status is missing, bought or
    /// expired. EVENT closes when this product's status is expired, or when every event product is
    /// bought; e.g. two event products, both bought, give num 2 equal to Count 2, closing all of
    /// them. Other categories never close.
    /// </summary>
    private bool IsClose(ShopBaseData shopData)
    {
        if (categoryType == ShopCategory.CRM)
        {
            CRMConditionInfo cRMConditionInfo = ShopService.GetCRMConditionInfo(shopData.productID);
            if (cRMConditionInfo == null)
            {
                return true;
            }
            if (cRMConditionInfo.buy || cRMConditionInfo.IsExpired())
            {
                return true;
            }
        }
        else if (categoryType == ShopCategory.EVENT)
        {
            int num = 0;
            List<ShopBaseData> crmEventData = MonoSingleton<PCDataManager>.instance.crmEventData;
            if (crmEventData != null)
            {
                foreach (ShopBaseData item in crmEventData)
                {
                    CRMConditionInfo cRMConditionInfo2 = ShopService.GetCRMConditionInfo(item.productID);
                    if (cRMConditionInfo2 != null && cRMConditionInfo2.buy)
                    {
                        num++;
                    }
                    // The status lookup is read only when present.
                    if (shopData.productID == item.productID && cRMConditionInfo2 != null && cRMConditionInfo2.IsExpired())
                    {
                        return true;
                    }
                }
            }
            // An empty event list also meets this test, since 0 equals 0.
            if (crmEventData != null && num == crmEventData.Count)
            {
                return true;
            }
        }
        return false;
    }

    private void AddProduct(UIShopProductBase product)
    {
        if (!productList.Contains(product))
        {
            productList.Add(product);
        }
    }

    private void SetProductSize(UIShopProductBase product)
    {
        int height = 0;
        int width = 0;
        // The table's size is tried first; a zero dimension falls back to the slot prefab's own
        // width or height.
        GetGridSize(product.type, out width, out height);
        if (width == 0)
        {
            width = product.slotWidth;
        }
        if (height == 0)
        {
            height = product.slotheight;
        }
        grid.cellWidth = width;
        grid.cellHeight = height;
        slotTotalWidth += width;
    }

    private void UpdateCategoryTime()
    {
        if (categoryType != ShopCategory.ROTATION)
        {
            return;
        }
        if (labelTime != null)
        {
            // Measured against CommonUtil.UTCNow on each call. Once the remaining time is zero or
            // less, every slot is marked sold out on every call.
            TimeSpan timeSpan = expiredDateTime - CommonUtil.UTCNow;
            if (timeSpan > TimeSpan.Zero)
            {
                labelTime.DoRefresh(timeSpan.ToString(2));
            }
            else
            {
                SoldOut(true);
            }
        }
    }

    private void SoldOut(bool soldOut)
    {
        productList.ForEach(delegate(UIShopProductBase o)
        {
            o.SoldOut(soldOut, true);
        });
    }

    private void SetRemainTime()
    {
        if (categoryType == ShopCategory.ROTATION)
        {
            SetRemainTimeObject(expiredDateTime);
        }
    }

    private void SetRemainTimeObject(DateTime time)
    {
        // MinValue hides the time root and skips the ad update; any other time stores it and
        // refreshes the ad button.
        bool flag = time != DateTime.MinValue;
        if (timeRoot != null)
        {
            timeRoot.SetActive(flag);
        }
        if (flag)
        {
            expiredDateTime = time;
            UpdateAdState();
        }
    }

    private void SetGridMaxPerLine()
    {
        if (grid != null)
        {
            // Categories missing from the table get 0.
            grid.maxPerLine = GetGridMaxLine(categoryType);
            grid.Reposition();
        }
    }

    private bool GetGridSize(ShopCategory category, out int width, out int height)
    {
        width = 0;
        height = 0;
        GridOffsetData value;
        if (gridOffsetTable != null && gridOffsetTable.TryGetValue(category, out value))
        {
            width = value.cellWidth;
            height = value.cellHeight;
            return true;
        }
        return false;
    }

    private int GetGridMaxLine(ShopCategory category)
    {
        GridOffsetData value;
        if (gridOffsetTable != null && gridOffsetTable.TryGetValue(category, out value))
        {
            return value.columnLimit;
        }
        return 0;
    }

    private Vector2 GetGridOffset(ShopCategory category)
    {
        GridOffsetData value;
        if (gridOffsetTable != null && gridOffsetTable.TryGetValue(category, out value))
        {
            return value.gridOffset;
        }
        return Vector2.zero;
    }

    private void SetGridOffset()
    {
        if (grid != null)
        {
            grid.transform.localPosition = GetGridOffset(categoryType);
        }
    }

    /// <summary>
    /// Only re-checks ad readiness when the button is already shown.
    /// </summary>
    private void OnEnable()
    {
        if (buttonAd != null && buttonAd.Show)
        {
            UpdateAdState();
        }
    }

    /// <summary>
    /// Waits in real time, so a paused timescale does not delay it, then disables the ad button
    /// with the expired message.
    /// </summary>
    private IEnumerator UpdateExpireAd(float secs)
    {
        yield return YieldInstructionCache.WaitForSecondsRealtime(secs);
        SetAdButtonDisable("Scene_IAP_Ad_RotationShop_Expired");
    }

    private void UpdateAdState()
    {
        if (categoryType != ShopCategory.ROTATION)
        {
            return;
        }
        if (buttonAd != null)
        {
            // Sets the button's visibility and the local flag from the same readiness result.
            bool isAdReady = buttonAd.Show = ShopService.IsAdReady();
            if (isAdReady)
            {
                // Each ready check starts a timer that disables the button after the ad's
                // remaining lifetime.
                float adExpireTimeSecs = ShopService.GetAdExpireTimeSecs();
                StopCoroutine("UpdateExpireAd");
                StartCoroutine(UpdateExpireAd(adExpireTimeSecs));
                LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "RotationShop");
                MonoSingleton<AdManager>.instance.curAdName = "RotationShop";
            }
        }
    }

    private void SetAdButtonDisable(string disableStringId)
    {
        if (buttonAd != null)
        {
            buttonAd.SetDisable(disableStringId);
        }
    }

    /// <summary>
    /// On success the ad button is disabled, all slots are removed, and the new expiry is stored.
    /// Slots are then rebuilt from the returned info and refreshed. On failure nothing changes. The
    /// expiry is written directly, so SetRemainTimeObject does not run here.
    /// </summary>
    public void OnAdReward()
    {
        ShopService.RequestResetRotationShop(delegate(MaldivesResult result, ShopService.ShopProductInfo productInfo)
        {
            if (result.isSuccess)
            {
                SetAdButtonDisable("Ad_Alert_Disable_Applied");
                RemoveProductAll();
                expiredDateTime = productInfo.GetExpireDateTime(shopCategory);
                CreateSlot(productInfo);
                RefreshUI();
            }
        });
    }

    private void Reposition()
    {
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// Unity calls this after loading serialized fields; the dictionary is never serialized, since
    /// OnBeforeSerialize does nothing.
    /// </summary>
    public void OnAfterDeserialize()
    {
        gridOffsetTable = new Dictionary<ShopCategory, GridOffsetData>();
        foreach (GridOffsetData gridOffsetData in gridOffsetDatas)
        {
            gridOffsetTable[gridOffsetData.category] = gridOffsetData;
        }
    }
}
