using System.Collections.Generic;
using Champion.Advertisement;
using Champion.UI.Advertisement;
using Champion.Util;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;

public class UIShopPanel : UIPanelActivity
{
    public delegate void OnScrollToCategory(ShopCategory type);

    [SerializeField]
    private UITabPanelActivity tabPanelActivity;

    [SerializeField]
    private SimpleRenderTexture renderTexture;

    private UIShopTab currentTab;

    private Dictionary<int, UIShopTab> tabPanelsByGroupID = new Dictionary<int, UIShopTab>();

    private Dictionary<ShopCategory, UIShopTab> tabPanelsByCategory = new Dictionary<ShopCategory, UIShopTab>();

    private Dictionary<int, UITabButton> tabButtonsByGroupID = new Dictionary<int, UITabButton>();

    private Dictionary<ShopCategory, UITabButton> tabButtonsByCategory = new Dictionary<ShopCategory, UITabButton>();

    /// <summary>
    /// Builds one tab per GroupID; further categories in the same group join the existing button
    /// and panel.
    /// </summary>
    private void InitializeTabs()
    {
        ResetTabs();
        List<ShopOrderData> orderList = ShopPurchaseTable.Instance.orderList;
        List<int> list = new List<int>();
        GameObject original = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ShopTabButton"));
        GameObject original2 = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ShopTabActivity"));
        for (int i = 0; i < orderList.Count; i++)
        {
            ShopOrderData orderData = orderList[i];
            if (!list.Contains(orderData.GroupID))
            {
                GameObject gameObject = GameObjectUtils.AttatchObject(base.transform, original);
                UITabButton component = gameObject.GetComponent<UITabButton>();
                component.onTrigger = delegate
                {
                    OnTab(orderData.gearItemType);
                };
                component.SetButtonText(StringTable.Instance.GetItem(orderData.ShopName));
                UIShopTabButton component2 = gameObject.GetComponent<UIShopTabButton>();
                if (component2 != null)
                {
                    component2.AddCategory(orderData.gearItemType, true);
                }
                GameObject gameObject2 = GameObjectUtils.AttatchObject(base.transform, original2);
                UIShopTab component3 = gameObject2.GetComponent<UIShopTab>();
                component3.SetOnScrollToCategory(MoveToCategory);
                component3.AddShopOrderData(orderData);
                tabPanelsByGroupID.Add(orderData.GroupID, component3);
                // Each category can appear only once in the order list, or Dictionary.Add throws.
                tabPanelsByCategory.Add(orderData.gearItemType, component3);
                tabButtonsByGroupID.Add(orderData.GroupID, component);
                tabButtonsByCategory.Add(orderData.gearItemType, component);
                list.Add(orderData.GroupID);
            }
            else
            {
                UITabButton uITabButton = tabButtonsByGroupID[orderData.GroupID];
                UIShopTab uIShopTab = tabPanelsByGroupID[orderData.GroupID];
                tabPanelsByCategory.Add(orderData.gearItemType, uIShopTab);
                tabButtonsByCategory.Add(orderData.gearItemType, uITabButton);
                uIShopTab.AddShopOrderData(orderData);
                UIShopTabButton component2 = uITabButton.GetComponent<UIShopTabButton>();
                if (component2 != null)
                {
                    component2.AddCategory(orderData.gearItemType, true);
                }
            }
        }
        // Tabs are added in ascending GroupID order, whatever order the order list has.
        list.Sort();
        for (int i = 0; i < list.Count; i++)
        {
            int key = list[i];
            UITabButton uITabButton2 = tabButtonsByGroupID[key];
            UIShopTab uIShopTab2 = tabPanelsByGroupID[key];
            // The button text is set again from the first order data the panel holds.
            uITabButton2.SetButtonText(StringTable.Instance.GetItem(uIShopTab2.GetFirstOrderData().ShopName));
            tabPanelActivity.AddTabMenu(StringTable.Instance.GetItem(uIShopTab2.GetFirstOrderData().ShopName), uITabButton2, uIShopTab2);
        }
    }

    private void ResetTabs()
    {
        // The render texture is moved back under the panel first, so destroying tab panels does
        // not destroy it too.
        renderTexture.transform.SetParent(base.transform);
        foreach (UITabButton value in tabButtonsByCategory.Values)
        {
            NGUITools.Destroy(value.gameObject);
        }
        tabButtonsByCategory.Clear();
        tabButtonsByGroupID.Clear();
        foreach (UIShopTab value2 in tabPanelsByGroupID.Values)
        {
            NGUITools.Destroy(value2.gameObject);
        }
        tabPanelsByGroupID.Clear();
        tabPanelsByCategory.Clear();
        tabPanelActivity.ClearTabMenu();
    }

    private void OnTab(ShopCategory type)
    {
        UIShopTab uIShopTab = currentTab;
        // Throws if the category has no tab, so callers must pass a category from the order list.
        currentTab = tabPanelsByCategory[type];
        if (uIShopTab != null)
        {
            // The new tab takes over the previous tab's horizontal position; the first tab opened
            // starts from its reset position.
            currentTab.SetPosition(uIShopTab.PositionX);
        }
        else
        {
            currentTab.ResetPosition();
        }
        tabPanelsByCategory[type].AttachRenderTexture(renderTexture);
        tabPanelActivity.SetTab(tabButtonsByCategory[type]);
    }

    private void OnTab(int id)
    {
        if (!tabButtonsByGroupID.ContainsKey(id))
        {
            // An unknown group ID falls back to the rotation tab.
            OnTab(ShopCategory.ROTATION);
            return;
        }
        UIShopTab uIShopTab = currentTab;
        currentTab = tabPanelsByGroupID[id];
        if (uIShopTab != null)
        {
            currentTab.SetPosition(uIShopTab.PositionX);
        }
        else
        {
            currentTab.ResetPosition();
        }
        tabPanelsByGroupID[id].AttachRenderTexture(renderTexture);
        tabPanelActivity.SetTab(tabButtonsByGroupID[id]);
    }

    public void MoveToCategory(ShopCategory type)
    {
        OnTab(type);
        tabPanelsByCategory[type].AutoScroll(type);
    }

    private bool IsCRMAvailable()
    {
        List<CRMConditionInfo> crmList = MonoSingleton<PCDataManager>.instance.crmList;
        if (crmList != null)
        {
            foreach (CRMConditionInfo item in crmList)
            {
                System.TimeSpan timeSpan = item.expired_date - CommonUtil.UTCNow;
                // A CRM offer counts as available only if it is not bought, has not expired and
                // still has a table entry.
                if (!item.buy && !(timeSpan < System.TimeSpan.Zero) && CRMProductTable.Instance.GetCRMData(item.crm_id) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void OnEnter()
    {
        // Tabs are rebuilt on every entry and torn down on exit.
        InitializeTabs();
        renderTexture.Attach(false);
        base.OnEnter();
        Intent context = MonoSingleton<GameManager>.instance.GetContext();
        // The opening category comes from the context if one is given, then CRM if an offer is
        // open, and rotation otherwise.
        ShopCategory type = ShopCategory.ROTATION;
        if (context != null && context.Contains("ShopCategory"))
        {
            type = context.GetValue<ShopCategory>("ShopCategory");
        }
        else if (IsCRMAvailable())
        {
            type = ShopCategory.CRM;
        }
        MoveToCategory(type);
    }

    public override void OnExit()
    {
        base.OnExit();
        ResetTabs();
    }
}
