/*
 * Drives the glove upgrade screen, where the player picks up to five gloves as material for a
 * target glove and sees the result before confirming it. OnRefresh loads the target glove from
 * GloveUpgradeMode and builds the preview, the material list and the button state. Each click on a
 * material toggles it in materialStuff and reruns SimulateUpgrade, whose numbers
 * ApplySimulateResult shows on the labels, the preview and the option comparison. Confirming
 * checks currency, validates the material serials and sends the upgrade request. OnLevelUp then
 * clears the selection and opens the result popup.
 */
using System;
using System.Collections.Generic;
using GloveDataExtension;
using TelteRex;
using Evdebex;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIGloveLevelUpPanel : UITabActivity
{
    /// <summary>
    /// Shows a clone of the target glove carrying the simulated level and exp, never the real item.
    /// </summary>
    [SerializeField] protected UIGloveShopListItem LevelupTarget;
    [SerializeField] private UIRecyclingScrollView _scrollview;
    [SerializeField] protected UILabel TryMoney;
    [SerializeField] protected UILabel PanelTitle;
    [SerializeField] protected TCImageButton TryBtn;
    [SerializeField] private UIMultipleScoringSlider _progress;
    [SerializeField] private UILabel _upgradeText;
    [SerializeField] private UILabel _maxLevelText;
    [SerializeField] private UIGearOptionContainer[] _options;
    [SerializeField] private UILabel _gloveSelectCount;
    [SerializeField] private UIScoringNaturalNumber scoringExp;

    private GearItem targetGlove;
    private GearItem selectedMaterial;
    /// <summary>
    /// The selected material gloves, in click order; it holds at most maxSelectCount entries.
    /// </summary>
    private List<GearItem> materialStuff = new List<GearItem>();
    /// <summary>
    /// The material candidates, in the scroll view's order; OnScrolling reads it by row index, so
    /// it must be rebuilt before the scroll view is initialised.
    /// </summary>
    private List<GearItem> gloveItems;
    [SerializeField] private UILabelHelper _defaultGuideText;

    /// <summary>
    /// Upgrading needs a target and at least one material; the button state and OnTryLevelUpClick
    /// both read this.
    /// </summary>
    private bool UpgradeAvailable => targetGlove != null && materialStuff != null && materialStuff.Count > 0;

    private GameObject outLineObj;

    private int baseBonus;
    private int selectedSlotIndex;
    /// <summary>
    /// The exp gained by the current selection, set by each SimulateUpgrade call and later passed
    /// to the result popup.
    /// </summary>
    private float curAccumulatedExp;

    private bool AnimationBreaker = true;
    /// <summary>
    /// Seconds the progress bar takes to animate after each selection change.
    /// </summary>
    private float scoringTime = 0.25f;
    private readonly int maxSelectCount = 5;

    public override void OnEnterPanel()
    {
        OnRefresh();
    }

    [MaldivesService(eMaldivesService.OnRefresh)]
    public override void OnRefresh()
    {
        // Without a target set by the upgrade mode nothing on the panel can be computed, so the
        // panel keeps its previous contents.
        if (GloveUpgradeMode.targetItem == null)
            return;

        // Looks the target up again by serial so that the panel uses the manager's current copy,
        // for example after an upgrade changed it.
        targetGlove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(GloveUpgradeMode.targetItem.sn);

        PanelTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .GetItem("Scene_GlovesUpgrade_SceneDes");

        _maxLevelText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_GlovesUpgrade_MaxLvGuide", CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove));

        int price, exp, level;
        SimulateUpgrade(out price, out exp, out level);
        ApplySimulateResult(price, exp, level);

        // The bar's scale is the exp of a single level, so it shows the progress within the
        // current level.
        _progress.Init(exp,
            (long)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[
                ConstantsType.GEAR_ACQUIRED_LEVEL_MAX_EXP]);
        if (scoringExp != null)
        {
            scoringExp.Init(exp);
            scoringExp.formatFunc = GetUpgradeExpString;
        }

        RefreshItemList();
        RefreshButtonState();
    }

    private int GetBonusByItem(GearItem item)
    {
        int bonus = 0;
        // Adds up the values of the EXP_RATE_UP options at their current option level, and stops
        // at the first null option slot.
        for (int i = 0, count = item.Options.Count; i < count; ++i)
        {
            if (item.Options[i] == null)
                break;

            if (item.Options[i].Type == GearOptionType.EXP_RATE_UP)
            {
                bonus += item.Options[i].GetValueFromLevelIndex(item.GetOptionLevelIndex(item.Options[i]));
            }
        }

        return bonus;
    }

    private void Reset()
    {
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {
    }

    private void RefreshOutLineObject(Transform parent)
    {
        // The outline object is created once and then reused: later calls re-parent it to the
        // given row and re-centre it.
        if (outLineObj != null)
        {
            outLineObj.SetActive(true);
            outLineObj.transform.parent = parent;
            outLineObj.transform.localPosition = Vector3.zero;
            return;
        }

        string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
        outLineObj = GameObjectUtils.AttatchObject(parent, path);
    }

    public void OnListItemClick(UIGloveShopListItem clickObject)
    {
        int tempPrice, tempExp, tempLevel;
        // This simulation runs before the selection changes, so tempLevel is the level the current
        // materials already reach; once it hits the cap, no further material can be added.
        SimulateUpgrade(out tempPrice, out tempExp, out tempLevel);

        if (materialStuff.Contains(clickObject.Item))
        {
            // Deselecting is always allowed, even when the count or level limit has been reached.
            materialStuff.Remove(clickObject.Item);
            clickObject.SetSelectMark(false);
        }
        else
        {
            if (materialStuff.Count >= maxSelectCount)
            {
                UIPopupUtil.ShowCommonPopup(
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                        "Popup_GlovesUpgrade_OverChoice_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                        "Popup_GlovesUpgrade_OverChoice_Desc"));
                return;
            }

            if (tempLevel >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove))
            {
                UIPopupUtil.ShowCommonPopup(
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                        "Popup_GlovesUpgrade_MaxLv_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                        "Popup_GlovesUpgrade_MaxLv_Desc"));
                return;
            }
            
            materialStuff.Add(clickObject.Item);
            clickObject.SetSelectMark(true);
        }

        // Remembers the last clicked glove, whether it was added or removed, for the detail popup.
        selectedMaterial = clickObject.Item;

        SimulateUpgrade(out tempPrice, out tempExp, out tempLevel);

        ApplySimulateResult(tempPrice, tempExp, tempLevel);
        _progress.Play(tempExp, scoringTime);
        RefreshExpText(tempExp);
        RefreshButtonState();
    }

    private void ApplySimulateResult(int price, int exp, int level)
    {
        // Works on a clone so that OptionUICompareSetting can compare the real glove's options
        // with the previewed ones.
        GearItem temp = targetGlove.Clone();
        temp.level = (byte)level;
        temp.Exp = (byte)exp;

        LevelupTarget.init(temp, gameObject, true);

        GearOptionExtension.OptionUICompareSetting(_options, targetGlove, temp);

        _upgradeText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .Format("Scene_GlovesUpgrade_ExpectLvGuide", level);

        TryMoney.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_GlovesUpgrade_Button_UpgradeCost",
            price);

        _gloveSelectCount.text =
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Scene_GlovesUpgrade_MaterialSelectGuide") + 
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Scene_GlovesUpgrade_MaterialSelectGuide_quantity", materialStuff.Count, maxSelectCount);
    }

    /// <summary>
    /// Starts from the glove's current exp and level and adds each material's exp in turn. The
    /// total is capped at the exp left to the current max level. Example, with 100 exp per level: a
    /// level 3 glove with 40 exp and a max level of 5 gives a cap of 200. Two materials worth 90
    /// each give 130, then 220, which is capped to 200. The level becomes min(3 + 200 / 100, 5) =
    /// 5, and curAccumulatedExp becomes 160.
    /// </summary>
    private void SimulateUpgrade(out int price, out int exp, out int level)
    {
        price = 0;
        exp = targetGlove.Exp;
        level = targetGlove.level;

        double maxExp = ((CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove) - level) *
                         BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[
                             ConstantsType.GEAR_ACQUIRED_LEVEL_MAX_EXP]);

        for (int i = 0; i < materialStuff.Count; ++i)
        {
            GearItem item = materialStuff[i];
            // The exp each material gives depends on the target, the material and whether the
            // WEIGHT_GLOVE staff option is active.
            exp = Mathf.Min(exp + (int)CommonLogicFunc.GetGloveLevelUpExp(targetGlove, item,
                    MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(StaffOptionType.WEIGHT_GLOVE)),
                (int)maxExp);
            price += (int)CommonLogicFunc.GetGloveLevelUpPrice(targetGlove, item);
        }

        curAccumulatedExp = exp - targetGlove.Exp;

        // Integer division turns the accumulated exp into whole levels gained; any remainder stays
        // as partial exp.
        level = Mathf.Min(level + exp / (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[
                ConstantsType.GEAR_ACQUIRED_LEVEL_MAX_EXP],
            CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove));
    }

    public void OnDetailButtonClick()
    {
        if (selectedMaterial == null)
            return;

        GearItemData data = GameItemTable.Instance.GetItemData(selectedMaterial.id) as GearItemData;
        Intent intent = new Intent();
        intent.AddIntentData("ITEM_DATA", data);
        intent.AddIntentData("ITEM", selectedMaterial);
        intent.AddIntentData("IS_PLAYER", true);
        UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent);
    }

    private bool IsPossibleStuffGlove(GearItem item)
    {
        // A glove can serve as material only if it has item data, allows GEAR_UPGRADE use, is not
        // the target itself, is not equipped and is not flagged NotMaterial.
        GearItemData data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        if (data == null)
        {
            return false;
        }

        if (data.IsDisableMaterial(DisableMaterial.GEAR_UPGRADE))
            return false;

        if (targetGlove.sn == item.sn)
            return false;

        if (!MonoSingleton<GameItemManager>.available)
            return false;

        if (MonoSingleton<GameItemManager>.instance.IsEquip(item))
            return false;

        if (item.NotMaterial)
            return false;

        return true;
    }

    private void RefreshItemList()
    {
        if (MonoSingleton<GameItemManager>.instance == null)
            return;

        List<GameItem> glovesOrderByDefault =
            new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.GEAR));
        // The candidates are sorted once by SortGlove and then filtered, so the list keeps that
        // order.
        glovesOrderByDefault.Sort(GameItemManager.SortGlove);

        gloveItems = new List<GearItem>();

        for (int i = 0; i < glovesOrderByDefault.Count; ++i)
        {
            GearItem item = (GearItem)glovesOrderByDefault[i];
            if (item == null || !IsPossibleStuffGlove(item)) continue;

            gloveItems.Add(item);
        }

        _scrollview.Initialization(gloveItems.Count, OnScrolling);

        // The guide text shows only when no glove qualifies as material.
        _defaultGuideText.gameObject.SetActive(gloveItems.Count == 0);
    }

    private void RefreshButtonState()
    {
        if (TryBtn == null)
        {
            return;
        }

        TryBtn.isEnabled = UpgradeAvailable;
    }

    private void RefreshExpText(int exp)
    {
        if (scoringExp == null)
        {
            return;
        }

        scoringExp.Play(exp, 0.8f);
    }

    private string GetUpgradeExpString(long cur, long min, long max)
    {
        long expMax = (long)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>
            .Items[ConstantsType.GEAR_ACQUIRED_LEVEL_MAX_EXP];
        
        long curExp = cur;
        // Shows the exp within the current level. With 100 exp per level, cur 250 shows 50; cur
        // 200 shows 100 and not 0, so a level that has just been filled still looks full; cur 0
        // shows 0.
        long remainder = cur % expMax;
        if (curExp > 0)
        {
            curExp = (remainder == 0) ? expMax : remainder;
        }
        
        return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_GlovesUpgrade_Exp_Percent_Color", curExp.ToString("n0"));
    }

    /// <summary>
    /// Called for each recycled row as it comes into view. The row is bound to gloveItems[index],
    /// and its mark is set again from materialStuff because the row object may still carry the
    /// state of another glove.
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        if (item == null || item.target == null) return;

        UIGloveShopListItem target = item.GetComponent<UIGloveShopListItem>();

        if (target == null) return;

        try
        {
            // Exceptions thrown while binding the row are caught and dropped.
            target.init(gloveItems[index], gameObject, OnListItemClick);
            target.SetDragScrollView();
            target.SetSelectMark(materialStuff.Contains(gloveItems[index]));
        }
        catch (Exception)
        {
        }
    }

    public void OnTryLevelUpClick()
    {
        if (!UpgradeAvailable)
            return;

        // The total price of all materials, computed for the whole list at once.
        var price = CommonLogicFunc.GetGloveLevelUpPrice(targetGlove, materialStuff);
        // Registers this method as the callback after a currency exchange, so the upgrade attempt
        // runs again from the start.
        MonoSingleton<GameItemManager>.instance.SetCurrencyExchange((int)price,
            new UIPopupActivity.OnClickAction(OnTryLevelUpClick));

        // Each outcome of the currency check starts the upgrade with its own type code, which is
        // passed through to the request.
        ResourceShortage.CheckSoftCurrency((int)price,
            () => { LevelUpStart("G"); },
            () => { LevelUpStart("C"); });
    }

    protected void LevelUpStart(string type)
    {
        if (materialStuff == null)
        {
            return;
        }

        // The server-side request uses serial numbers, not item objects.
        List<long> stuff = materialStuff.ConvertAll(o => o.sn);

        // A failed local check stops here, before any request is sent.
        if (!MonoSingleton<GameItemManager>.instance.CheckGloveLevelUp(targetGlove.sn, stuff))
        {
            return;
        }

        MonoSingleton<GameItemManager>.instance.RequestGearUpgrade(targetGlove.sn, stuff, type, OnLevelUp);
    }

    public void OnLevelUp(Intent it)
    {
        // Clears the selection before showing the popup; curAccumulatedExp still holds the gain
        // from the last simulation, so the popup can show it.
        materialStuff.Clear();
        selectedMaterial = null;

        bool islevelup = (bool)it["IS_LEVELUP"];
        GearItem newItem = it["ITEM"] as GearItem;
        GearItem Prevevelup = it["PREV_ITEM"] as GearItem;
        Intent intent = new Intent();
        intent["EXP"] = curAccumulatedExp;
        intent["MAIN_GLOVE"] = newItem;
        intent["PREV_ITEM"] = Prevevelup;
        intent["IS_LEVELUP"] = islevelup;
        intent["ON_OK"] = new UIPopupActivity.OnClickAction(CheckUpgradeAvailable);
        UIPopupUtil.ShowPopup("GearUpgradeCompletePopup", intent);
    }

    private void CheckUpgradeAvailable()
    {
    }

    public void EquipGloveChangePopup(string title, string dec)
    {
        #region CheckEquipGlove

        // If the glove used as material is the equipped main glove, the default glove from the
        // DEFAULT_GLOVE constant is equipped in its place.
        if (MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == selectedMaterial.sn)
        {
            int id = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>
                .Instance[ConstantsType.DEFAULT_GLOVE];
            GearItem defaultGlove = MonoSingleton<GameItemManager>.instance.GetGearItem(id);

            if (defaultGlove != null)
            {
                MonoSingleton<GameItemManager>.instance.RequestItemEquip(defaultGlove.sn, 1);
            }
        }

        #endregion

        // Both answers end in PanelExit; only accepting also equips the target glove.
        UIPopupUtil.ShowCommonPopup(
            title,
            dec,
            true, ChangeOK, ChangeNO, null, null);
    }

    private void ChangeOK()
    {
        MonoSingleton<GameItemManager>.instance.RequestItemEquip(targetGlove.sn, 1);
        PanelExit();
    }

    private void ChangeNO()
    {
        PanelExit();
    }

    private void PanelExit()
    {
        if (targetGlove == null)
        {
            return;
        }

        // The mode is dismissed only when the target glove has reached its current max level;
        // otherwise the panel stays open.
        if (targetGlove.level == CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove) ||
            targetGlove.level == CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove))
        {
            MonoSingleton<GameManager>.instance.DismissMode();
            return;
        }
    }

    public void DestoryLevelUpMaterial()
    {
        // Goes backwards because DestroyGearItem removes entries from materialStuff while the loop
        // runs.
        for (int i = materialStuff.Count - 1; i >= 0; --i)
        {
            if (materialStuff != null)
                DestroyGearItem(materialStuff[i]);
        }

        Reset();
        RefreshItemList();
    }

    private void DestroyGearItem(GearItem item)
    {
        materialStuff.Remove(item);
    }
}
