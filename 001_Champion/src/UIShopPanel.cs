/*
 * Builds the shop screen's tabs from ShopPurchaseTable.orderList, with one button and one panel
 * per order group. Each group's categories map to that group's shared tab. On entering, the screen
 * rebuilds the tabs and opens a category in this order: the one named in the game context, else
 * CRM if an unbought, unexpired CRM offer has table data, else rotation. Switching tabs carries
 * over the horizontal position and moves the shared render texture to the new panel. Leaving the
 * screen destroys every tab.
 */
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
    /// <summary>
    /// Handed to each tab so a product can ask this panel to jump to a category.
    /// </summary>
    public delegate void OnScrollToCategory(ShopCategory type);

    [SerializeField]
    private UITabPanelActivity tabPanelActivity;

    [SerializeField]
    private SimpleRenderTexture renderTexture;

    private UIShopTab currentTab;

    /// <summary>
    /// The group ID maps hold one entry per tab; the category maps can point several categories at
    /// the same tab and button.
    /// </summary>
    private Dictionary<int, UIShopTab> tabPanelsByGroupID = new Dictionary<int, UIShopTab>();

    private Dictionary<ShopCategory, UIShopTab> tabPanelsByCategory = new Dictionary<ShopCategory, UIShopTab>();

    private Dictionary<int, UITabButton> tabButtonsByGroupID = new Dictionary<int, UITabButton>();

    private Dictionary<ShopCategory, UITabButton> tabButtonsByCategory = new Dictionary<ShopCategory, UITabButton>();

    /// <summary>
    /// The first order of a group creates its button and panel; later orders of that group join
    /// them. Dictionary.Add throws if a category appears twice.
    /// </summary>
    private void InitializeTabs()
    {
        ResetTabs();
        List<ShopOrderData> orderList = ShopPurchaseTable.Instance.orderList;
        List<int> groupIds = new List<int>();
        GameObject tabButtonPrefab = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ShopTabButton"));
        GameObject tabPanelPrefab = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ShopTabActivity"));
        for (int i = 0; i < orderList.Count; i++)
        {
            ShopOrderData orderData = orderList[i];
            if (!groupIds.Contains(orderData.GroupID))
            {
                GameObject buttonObject = GameObjectUtils.AttatchObject(base.transform, tabButtonPrefab);
                UITabButton tabButton = buttonObject.GetComponent<UITabButton>();
                // Captures the first order of the group, so the button opens that order's
                // category.
                tabButton.onTrigger = delegate
                {
                    OnTab(orderData.gearItemType);
                };
                tabButton.SetButtonText(StringTable.Instance.GetItem(orderData.ShopName));
                UIShopTabButton shopTabButton = buttonObject.GetComponent<UIShopTabButton>();
                if (shopTabButton != null)
                {
                    shopTabButton.AddCategory(orderData.gearItemType, true);
                }
                GameObject panelObject = GameObjectUtils.AttatchObject(base.transform, tabPanelPrefab);
                UIShopTab shopTab = panelObject.GetComponent<UIShopTab>();
                shopTab.SetOnScrollToCategory(MoveToCategory);
                shopTab.AddShopOrderData(orderData);
                tabPanelsByGroupID.Add(orderData.GroupID, shopTab);
                tabPanelsByCategory.Add(orderData.gearItemType, shopTab);
                tabButtonsByGroupID.Add(orderData.GroupID, tabButton);
                tabButtonsByCategory.Add(orderData.gearItemType, tabButton);
                groupIds.Add(orderData.GroupID);
            }
            else
            {
                UITabButton tabButton = tabButtonsByGroupID[orderData.GroupID];
                UIShopTab shopTab = tabPanelsByGroupID[orderData.GroupID];
                tabPanelsByCategory.Add(orderData.gearItemType, shopTab);
                tabButtonsByCategory.Add(orderData.gearItemType, tabButton);
                shopTab.AddShopOrderData(orderData);
                UIShopTabButton shopTabButton = tabButton.GetComponent<UIShopTabButton>();
                if (shopTabButton != null)
                {
                    shopTabButton.AddCategory(orderData.gearItemType, true);
                }
            }
        }
        // Tabs are registered in ascending group id, not table order. Each button's text is taken
        // again from its panel's first order data.
        groupIds.Sort();
        for (int i = 0; i < groupIds.Count; i++)
        {
            int key = groupIds[i];
            UITabButton tabButton = tabButtonsByGroupID[key];
            UIShopTab shopTab = tabPanelsByGroupID[key];
            tabButton.SetButtonText(StringTable.Instance.GetItem(shopTab.GetFirstOrderData().ShopName));
            tabPanelActivity.AddTabMenu(StringTable.Instance.GetItem(shopTab.GetFirstOrderData().ShopName), tabButton, shopTab);
        }
    }

    private void ResetTabs()
    {
        // The shared render texture is moved back under this panel first, so it is not destroyed
        // along with a tab panel it was attached to.
        renderTexture.transform.SetParent(base.transform);
        foreach (UITabButton tabButton in tabButtonsByCategory.Values)
        {
            NGUITools.Destroy(tabButton.gameObject);
        }
        tabButtonsByCategory.Clear();
        tabButtonsByGroupID.Clear();
        foreach (UIShopTab tabPanel in tabPanelsByGroupID.Values)
        {
            NGUITools.Destroy(tabPanel.gameObject);
        }
        tabPanelsByGroupID.Clear();
        tabPanelsByCategory.Clear();
        tabPanelActivity.ClearTabMenu();
    }

    /// <summary>
    /// Throws if the category has no tab.
    /// </summary>
    private void OnTab(ShopCategory type)
    {
        UIShopTab previousTab = currentTab;
        currentTab = tabPanelsByCategory[type];
        if (previousTab != null)
        {
            // Keeps the horizontal scroll position when moving from one tab to another.
            currentTab.SetPosition(previousTab.PositionX);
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
        // An unknown group id falls back to the rotation category.
        if (!tabButtonsByGroupID.ContainsKey(id))
        {
            OnTab(ShopCategory.ROTATION);
            return;
        }
        UIShopTab previousTab = currentTab;
        currentTab = tabPanelsByGroupID[id];
        if (previousTab != null)
        {
            currentTab.SetPosition(previousTab.PositionX);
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
        // Switches tabs first, then scrolls the tab to the category's section.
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
                // An offer counts if it is not bought, has not expired (zero time left still
                // counts) and has CRM table data; the first match ends the search.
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
        InitializeTabs();
        renderTexture.Attach(false);
        base.OnEnter();
        // A ShopCategory value in the context overrides the CRM and rotation defaults.
        Intent context = MonoSingleton<GameManager>.instance.GetContext();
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
        // Runs after the base exit so every tab button and panel is destroyed and the maps are
        // cleared.
        ResetTabs();
    }
}
