/*
 * Shows the grade-up preview for the gear in the game context's TARGET_GEAR: the current gear, the
 * gear it grades up to, the gold price and the needed materials. Price and material checks feed
 * the MoneyShortage and MaterialShortage setters, and each of these re-evaluates the upgrade
 * button. MaterialPurchasable toggles the shop button. OnExchangeClick sends the grade-up request,
 * and OnGradeUpDone switches to the grade-up effect mode on success.
 */
using Evdebex;
using Evdebex.Common;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Champion.UI;
using Champion.UI.Gear;
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Constants;
using Evdebex.Shop;
using System.Linq;
using TelteRex;

public class UIGearGradeUpPanel : UIPanelActivity
{
    GearItem _curItem;
    private GearItem curItem
    {
        get { return _curItem; }
        set
        {
            _curItem = value;
            if (value != null)
                curItemData = GameItemTable.Instance.GetItemData(value.id) as GearItemData;
        }
    }
    GearItemData curItemData;

    [SerializeField]
    UIGearListItem _myItem;

    [SerializeField]
    UIGearListItem _nextItem;

    [SerializeField]
    UILabel _nextNotice;

    [SerializeField]
    UILabelHelper _nextGearLevel;
    [SerializeField]
    protected UIButton buttonShop;
    [SerializeField]
    protected UIButton buttonUpgrade;

    [SerializeField]
    protected UIScoringNaturalNumber _exchangePrice;

    [SerializeField] protected ListItemHelper materialListHelper;
    bool moneyShortage;
    bool materialShortage;
    bool materialPurchasable;

    /// <summary>
    /// Each assignment re-evaluates the upgrade button, so the order in which the two shortage
    /// flags are set does not matter.
    /// </summary>
    private bool MoneyShortage
    {
        get { return moneyShortage; }
        set
        {
            moneyShortage = value;
            InvalidateUpgradeButton();
        }
    }

    private bool MaterialShortage
    {
        get { return materialShortage; }
        set
        {
            materialShortage = value;
            InvalidateUpgradeButton();
        }
    }

    private bool Upgradable
    {
        // Upgrade is allowed only when neither gold nor any material is short.
        get { return !MoneyShortage && !MaterialShortage; }
    }

    /// <summary>
    /// The shop button is enabled when at least one needed material is on sale.
    /// </summary>
    private bool MaterialPurchasable
    {
        get { return materialPurchasable; }
        set
        {
            materialPurchasable = value;

            if (buttonShop != null)
            {
                buttonShop.isEnabled = materialPurchasable;
            }
        }
    }

    private void InvalidateUpgradeButton()
    {
        if (buttonUpgrade != null)
        {
            buttonUpgrade.isEnabled = Upgradable;
        }
    }


    private List<UpgradableStatus> statusList = new List<UpgradableStatus>();

    public override void OnEnter()
    {
        Intent it = GameManager.instance.GetContext();
        if (it != null)
        {
            if (it.Contains("TARGET_GEAR"))
            {
                curItem = it.GetValue<GearItem>("TARGET_GEAR");
            }
        }

        // BrandLevel is set to 0 only while the current item is displayed, then restored at the
        // end of this method. The gear keeps its real level afterwards.
        byte tempGrade = curItem.BrandLevel;
        curItem.BrandLevel = 0;
        _myItem.init(curItem, gameObject, false, 1);

        // Looks up the current gear's GradeUpID and then the table row for that id, which is the
        // gear shown as the next item.
        GearItemData nextGearItemData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items[BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items[curItem.id].GradeUpID];
        _nextItem.init(nextGearItemData);

        // The key is built from the next gear's rarity, so rarity 3 reads the
        // Common_Rarity3Equip_GradeUp_Desc string.
        _nextNotice.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_Rarity{0}Equip_GradeUp_Desc", nextGearItemData.rarity));

        _nextGearLevel.DoRefresh(1);

        int gold = CommonLogicFunc.GetGearGradeUpPrice(curItemData);
        UpdateUpgradePrice(gold);
        SetUpgradeMaterials(curItemData.UpgradeMaterials);

        curItem.BrandLevel = tempGrade;
    }


    void SetUpgradeMaterials(System.Collections.Generic.List<UpgradeMaterialData> list)
    {
        statusList.Clear();

        // Builds one status per required material: its table data, the count needed and the count
        // currently owned.
        foreach (var item in list)
        {
            UpgradableStatus state;
            state.data = BaseTable<int, GearMaterialData, GearMaterialContainer, GearMaterialTable>.Instance.Get(item.MaterialId);
            state.cost = item.Count;
            state.own = TelteRex.MaldivesInventory.GetItemCount(item.MaterialId);
            statusList.Add(state);
        }

        RefreshMaterials();
    }

    void InitMaterialItem(GameObject go, int index)
    {
        var item = go.GetComponent<UIGearMaterialUpgrade>();
        var status = statusList[index];
        item.Set(status.data, status.cost, status.own);
    }

    public void OnGearMaterial()
    {
        var it = new Intent();
		UIPopupUtil.ShowPopup("GradeUpMaterialPopup", it);
    }

    public void OnShopClick()
    {
        var it = new Intent();
        var category = ShopCategory.Equipment;
        it.AddIntentData("ShopCategory", category);

        MonoSingleton<GameManager>.instance.Goto("ShopShortcut", it);
    }

    public void OnExchangeClick()
    {
        if (curItem == null)
            return;

        GameItemManager.instance.RequestGearGradeUp(curItem.sn, OnGradeUpDone);
    }

    /// <summary>
    /// On failure, a server-request-failed popup is shown and the panel is left unchanged.
    /// </summary>
    void OnGradeUpDone(MaldivesResult result, GearItem resultGear)
    {
        if (result.isSuccess == false)
        {
            UIPopupShortcut.CreateServerRequestFailed(result, () => { });
            return;
        }

        curItem = resultGear;

        Intent it = new Intent();
        it["RESULT_GEAR"] = resultGear;
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearGradeUpEffectMode, it);

        // The upgrade button stays disabled after a success, so the same gear cannot be sent again
        // from this view.
        buttonUpgrade.isEnabled = false;
    }

    void UpdateUpgradePrice(int gold)
    {
        // With 900 gold owned and a price of 1000, MoneyShortage becomes true and the upgrade
        // button is disabled.
        MoneyShortage = PCDataManager.instance.money < gold;
        if (_exchangePrice != null)
        {
            _exchangePrice.Play(gold, 0.5f);
        }
    }

    struct UpgradableStatus
    {
        public GearMaterialData data;
        public int cost;
        public int own;

        /// <summary>
        /// A material needing 3 while 2 are owned is short. Needing 3 while 3 are owned is not.
        /// </summary>
        public bool shortage
        {
            get { return cost > own; }
        }
    }

    void RefreshMaterials()
    {
        bool shortage = false;
        bool purchasable = false;

        if (statusList != null)
        {
            for (int i = 0; i < statusList.Count; ++i)
            {
                UpgradableStatus state = statusList[i];
                var itemID = state.data.itemID;
                // The owned count is read again from the inventory here, so the shortage test uses
                // current counts rather than those from when the list was built.
                state.own = TelteRex.MaldivesInventory.GetItemCount(itemID);
                // A single short material is enough to block the upgrade, and a single material on
                // sale is enough to enable the shop button.
                shortage |= state.shortage;
                purchasable |= ShopService.IsSale(itemID);
            }

            if (materialListHelper != null)
            {
                materialListHelper.onInit = InitMaterialItem;
                materialListHelper.SetCount(statusList.Count);
            }
        }

        MaterialShortage = shortage;
        MaterialPurchasable = purchasable;
    }
}
