/*
 * Runs the in-app shop panel. On entering, it requests rotation products from the shop service,
 * hooks the store's purchase-success event and lays out the scroll area once the reply arrives. On
 * leaving, it destroys the list entries that were added at runtime and unhooks the event. The
 * static selection fields are read and reset by UIInAppTab when it scrolls to a product.
 */
using System;
using System.Collections.Generic;
using Evdebex.Bill;
using Evdebex.GameItem;
using Evdebex.Shop;
using TelteRex;
using UnityEngine;

public class UIInAppPanel : UIPanelActivity
{
    /// <summary>
    /// Read-only bundle of the rotation products, their expiry time and one shop order.
    /// </summary>
    public class ShopParamData
    {
        public ShopParamData(List<RotationProductData> rotData, DateTime time, ShopOrderData order)
        {
            rotationData = rotData;
            expiredTime = time;
            orderData = order;
        }
        public List<RotationProductData> rotationData { get; private set; }
        public DateTime expiredTime { get; private set; }
        public ShopOrderData orderData { get; private set; }
    }
 
    /// <summary>
    /// Product to scroll to when a tab opens; UIInAppTab clears both fields after one match.
    /// </summary>
    public static eIAPGoodsType selectIAPGoodsType;
    public static string selectProductType;

    public static float CATEGORY_INTERVAL = 30;
    public static float ROTATION_INTERVAL = -46.0f;
    public static float SCROLL_VIEW_SPACE = -800;

    [SerializeField]
    private UIPanel scrollPanel;
    [SerializeField]
    private GameObject grid;

    [SerializeField]
    private SimpleRenderTexture renderTexture;



    readonly float UPDATE_TIME = 1.0f;

    #region Update

    protected void UpdateTime()
    {
      
    }
    #endregion
    #region Unity Messages

    /// <summary>
    /// Subscribes on every entry and OnExit removes the handler, so entry and exit must stay paired
    /// or the handler runs more than once per purchase.
    /// </summary>
    public override void OnEnter()
    {
        ShopService.RequestRotationProduct(OnRequestResult);
        renderTexture.Attach(false);

        MaldivesPurchase.instance.OnEnterShop();

        MaldivesPurchase.instance.PurchaseSucceeded += OnPurchaseSucceeded;

        MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
    }

    public override void OnExit()
    {  
        // 인앱 리스트는 BillGoodsInfo 로 인해 동적으로 추가 된다.
        for (int idx = 0; idx < grid.transform.childCount; ++idx)
        {
            // Object.Destroy is deferred to the end of the frame, so childCount and the indexes
            // stay stable through this loop; children carrying a SimpleRenderTexture are kept.
            Transform child = grid.transform.GetChild(idx);
            var rendText = child.GetComponent<SimpleRenderTexture>();
            if (rendText == null)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        // The handler is removed only while the store singleton is available.
        if (MaldivesPurchase.available)
        {
            MaldivesPurchase.instance.PurchaseSucceeded -= OnPurchaseSucceeded;
        }

        base.OnExit();
    }

    #endregion

    private void AllRefresh()
    {
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Trigger"))
        {
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag("Trigger"))
        {
        }
    }

    public void Init(List<RotationProductData> data, DateTime expiredDateTime)
    {
        List<ShopOrderData> orderList = ShopPurchaseTable.Instance.orderList;

        foreach (ShopOrderData orderData in orderList)
        {
            var shopParam = new ShopParamData(data, expiredDateTime, orderData); 
        }

        CategoryRelocation();

        // Calls UpdateTime by name every UPDATE_TIME seconds, starting now; the string must match
        // the method name.
        InvokeRepeating("UpdateTime", 0, UPDATE_TIME);
    }

    /// <summary>
    /// A successful reply with a null list is dropped without any setup; a failed reply shows the
    /// server-failure popup.
    /// </summary>
    public void OnRequestResult(MaldivesResult result, List<RotationProductData> listData, DateTime expiredDateTime)
    {
        if (result.isSuccess)
        {
            if (listData == null)
            {
                return;
            }

            Init(listData, expiredDateTime);
            AllRefresh();

            AutoScroll(ShopCategory.SALE);
        }
        else
        {
            UIPopupShortcut.CreateServerRequestFailed(result);
        }
    }

    public void AutoScroll(ShopCategory type)
    {
        UIScrollView scrollView = scrollPanel.GetComponent<UIScrollView>();
    }

    /// <summary>
    /// Sets the scroll panel and the grid's collider to the same width; e.g. a clip x of 1000 gives
    /// w = (1000 + 0 - 800) * 2 = 400, and the collider is centred at 100.
    /// </summary>
    private void CategoryRelocation()
    {
        // 각 섹션간 격차.
        float space = 0;

        Vector4 clip = scrollPanel.baseClipRegion;
        float w = (clip.x + space + SCROLL_VIEW_SPACE) * 2;

        scrollPanel.SetRect(0, 0, (float)w, clip.w);
        BoxCollider boxCollider = grid.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3((float)w, NGUITools.screenSize.y, 0);
        boxCollider.center = new Vector3((float)w/4, 0, 0);
    }

    #region Event New
    private void OnScrollToSoftCurrency()
    {
        AutoScroll(ShopCategory.SoftCurrency);
    }

    private void OnScrollToHardCurrency()
    {
        AutoScroll(ShopCategory.HardCurrency);
    }
    #endregion

    /// <summary>
    /// Logs the starter-pack purchase action only when the product has CRM info flagged for
    /// purchase and its CRM table entry has Alarm set.
    /// </summary>
    private void OnPurchaseSucceeded(int productId)
    {
        var crmCondition = MonoSingleton<PCDataManager>.instance.GetCrmInfo(productId);
            
        if (crmCondition != null && crmCondition.buy == true)
        {
            var crmData = Evdebex.Xml.BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>
            .Instance.GetCRMData(crmCondition.crm_id);

            if (crmData != null && crmData.Alarm == true)
            {
                LogManager.instance.UserAction(LogBase.ActionName.STARTERPACK_SHOP_BUY, productId.ToString());
            }            
        }        
    }
}
