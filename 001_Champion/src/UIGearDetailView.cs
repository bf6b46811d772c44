/*
 * Shows one owned glove, looked up by serial number: its option rows, icon, level text, experience
 * bar and name, plus which of the upgrade, grade-up, equip and unequip buttons are visible or
 * enabled. OnShow stores the serial and the selection mode, then calls OnRefresh, which reloads
 * the glove from GameItemManager and ends in RefreshButtonState. Upgrade and grade-up clicks first
 * run CheckUpgradeState or CheckExchangeState. A failed check turns into a popup through
 * FailPopupMessage. A passed check hands the glove to GearManagementMode and switches the game
 * mode. Equip, unequip, equip cancel and material-flag changes go through the
 * UIGearManagementPanel located in OnShow.
 */
using Champion.UI;
using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Constants;
using GloveDataExtension;

/// <summary>
/// 장갑 상세보기.
/// 장섭탭, 옵션탭에서 사용한다.
/// 장갑강화, 장갑합성, 장갑장착, 옵션변경으로 바로 이동할수 있다.
/// </summary>
public class UIGearDetailView : MonoBehaviour
{
    [SerializeField]
    private UIGearListItem _gearIcon;
    [SerializeField]
    private UIGearOptionContainer[] _options;

    [SerializeField]
    private UIToggle _notMaterial;

    [SerializeField]
    private TCImageButton _upgradeButton;
    [SerializeField]
    private TCImageButton _exchangeButtons;
    [SerializeField]
    private TCImageButton _equipButton;
    [SerializeField]
    private TCImageButton _unEquipButton;
    [SerializeField]
    private TCImageButton _equipInfoButton;
    [SerializeField]
    private TCImageButton _optionButton;
    [SerializeField]
    private TCImageButton _lookButton;

    [SerializeField]
    private UILabel _gloveName;
    [SerializeField]
    private UILabel _gloveLevel;

    [SerializeField]
    private UIScoringNaturalNumber scoringExp;

    /// <summary>
    /// Item-table id, not a serial, set by OnShowDictionary and OnShowGloveSelct and used by
    /// CreateFakeGearItem as the id of the built item.
    /// </summary>
    private int selectedGearItemId = 0;
    
    /// <summary>
    /// Serial of the shown glove; -1 means none, and OnRefresh then returns before touching any
    /// glove widget.
    /// </summary>
    private long gloveSn = -1;
    /// <summary>
    /// Only replaced when the serial lookup in OnRefresh succeeds, so a failed lookup keeps the
    /// previously shown glove.
    /// </summary>
    private GearItem glove;
    private GearItemData gearData;
    /// <summary>
    /// Located with FindObjectOfType on every OnShow; every handler that uses it checks for null
    /// first, so without a panel those clicks do nothing.
    /// </summary>
    private UIGearManagementPanel _rootPanel;

    private bool isShowDictionary = false;
    private bool isShowGloveSelct = false;

    /// <summary>
    /// True while the current game mode is ClanDefenseGloveMode; OnRefresh skips the clan-war
    /// defence glove check in that mode.
    /// </summary>
    private bool IsClanMode
    {
        get { return MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanDefenseGloveMode; }
    }

    /// <summary>
    /// Hides both buttons first, then reveals them by _select: LOOK shows the look and option
    /// buttons, OPTION shows only the option button, and NONE, SLOT and LIST_ITEM leave both
    /// hidden.
    /// </summary>
    void OnRefreshModifyButton()
    {

        if (_lookButton != null)
            _lookButton.gameObject.SetActive(false);

        if (_optionButton != null)
            _optionButton.gameObject.SetActive(false);

        if (_select == eSelect.LOOK)
        {
            if (_lookButton != null)
                _lookButton.gameObject.SetActive(true);

            if (_optionButton != null)
                _optionButton.gameObject.SetActive(true);
        }
        else if (_select == eSelect.OPTION)
        {
            if (_optionButton != null)
                _optionButton.gameObject.SetActive(true);
        }
    }

    private byte[] PreviewCostumes = null;
    /// <summary>
    /// Written by OnShow and read only by OnRefreshModifyButton.
    /// </summary>
    private eSelect _select;

    /// <summary>
    /// How the view was opened; only OPTION and LOOK make any modify button visible.
    /// </summary>
    public enum eSelect
    {
        NONE,
        SLOT,
        LIST_ITEM,
        OPTION,
        LOOK
    }


    //데이타 갱신
    [MaldivesService(eMaldivesService.OnRefresh)]
    public void OnRefresh()
    {
        // Runs before the serial check, so the modify buttons follow _select even when no glove is
        // set.
        OnRefreshModifyButton();


        if (gloveSn == -1)
        {
            return;
        }

        GearItem found = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(this.gloveSn);
        // On a failed lookup every widget keeps its previous content.
        if (found == null)
            return;
        glove = found;
        gearData = GameItemTable.Instance.GetGear(glove.id);

        GearItem item = glove;

        GearOptionExtension.OptionUISetting(_options, glove);
        _gearIcon.init(item, gameObject, true, 1m, true);

        // UI
        _gloveLevel.text = StringTable.Instance.Format("Popup_GlovesInfo_LevelGuide", glove.level, CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));

        // At or above the current level cap the bar is filled with the maximum constant instead of
        // the stored Exp; if that constant were 1000, a capped glove gives Init(1000, 0, 1000) and
        // a glove below the cap with Exp 250 gives 250 of 1000.
        int exp = item.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(item) ? (int)ConstantTable.Items[ConstantsType.Gear_Upgrade_Max_Money_Cost] : item.Exp;
        if (scoringExp != null)
            scoringExp.Init(exp, 0, (int)ConstantTable.Items[ConstantsType.Gear_Upgrade_Max_Money_Cost]);

        // Exactly one of the equip and unequip buttons is shown; _unEquipButton is used inside the
        // _equipButton check, so both must be assigned together.
        bool isEquip = MonoSingleton<GameItemManager>.instance.IsEquip(glove);
        if (_equipButton != null)
        {
            _equipButton.gameObject.SetActive(isEquip == false);
            _unEquipButton.gameObject.SetActive(isEquip);
            _equipButton.GetComponent<Collider>().enabled = true;
            _unEquipButton.GetComponent<Collider>().enabled = true;
        }

        if (_notMaterial != null)
        {
            _notMaterial.gameObject.SetActive(true);
            // After this assignment the toggle and the glove agree, so OnChangeMaterialSelection
            // sends no request if this change triggers it.
            _notMaterial.value = glove.NotMaterial;
        }

        // The main glove can be shown as equipped but its unequip button is disabled.
        if (isEquip && _unEquipButton != null)
        {
            // 기본 장갑은 해제할 수 없도록.
            _unEquipButton.isEnabled = !MonoSingleton<GameItemManager>.instance.IsMainGlove(glove);
        }

        //판매 가능 아이템인지?
        bool isSellPossible = isEquip == false;  //장착중이 아니면 판매가능

        //전투중인 글러브와 같은  글러브인지?
        if (IsClanMode == false && MonoSingleton<ClanManager>.instance.WarIdx != -1 && MonoSingleton<ClanManager>.instance.clanWarDefenceInfo != null)
        isSellPossible = isSellPossible && !(MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn1 == glove.sn || MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn2 == glove.sn || MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn3 == glove.sn);

        // Name and button states are only updated when the glove has a table row.
        if (gearData != null)
        {
            _gloveName.text = StringTable.Instance.GetItem(gearData.nameID);
            RefreshButtonState();
        }
    }

    /// <summary>
    /// 도감에서 사용
    /// </summary>
    GearItem CreateFakeGearItem()
    {
        // Builds a GearItem that is not in the inventory; its option groups come from gearData,
        // the row loaded by the last successful OnRefresh, not from the row for
        // selectedGearItemId.
        GearItem dic_item = new GearItem();
        dic_item.id = selectedGearItemId;

        // 메인옵션, 지정된 서브 옵션을 강제로 넣어줌.
        List<int> options = new List<int>();
        // A group's type is judged only by its first entry in dictionary enumeration order; null
        // or empty groups and groups of any other type are dropped.
        List<int> subOptionGroupids = this.gearData.OptionGroupIDs.FindAll(oid => {
            Dictionary<int, GearOption> items = Evdebex.GameItem.GearOptionTable.Instance.GetOptionGroup(oid);
            if (items != null && items.Count > 0)
            {
                using (var enumerator = items.GetEnumerator())
                {
                    enumerator.MoveNext();
                    return enumerator.Current.Value.GroupType == GearOptionGroupType.SubOption
                        || enumerator.Current.Value.GroupType == GearOptionGroupType.MainOption;
                }
            }

            return false;
        });

        options.AddRange(subOptionGroupids);

        // Each GambleOption call sees the options already added to dic_item, so a later group
        // cannot pick a Type and Param pair that an earlier group took.
        for (int ii = 0; ii < options.Count; ++ii )
        {
            int level_idx;
            GearOption op = GambleOption(dic_item, options[ii], out level_idx);
            if (op == null) continue;

            // 메인옵션
            if (op.GroupType == GearOptionGroupType.MainOption)
            {
                dic_item.MainOption_ID = GearOption.MakeOptionId(op);
            }
            // 서브옵션
            else if (op.GroupType == GearOptionGroupType.SubOption)
            {
                // With several sub-option groups, Option1_ID and Option1_LvIdx keep only the last
                // pick, while every pick is still added to Options.
                dic_item.Option1_ID = GearOption.MakeOptionId(op);
                dic_item.Option1_LvIdx = (byte)level_idx;
            }

            dic_item.Options.Add(op);
        }


        return dic_item;
    }


    /// <summary>
    /// GearOptionGroup에서 옵션을 결정하는 부분
    /// 현재 글러브가 가진 옵션은 제외하고, 가중치가 가장 큰 옵션을 고름
    /// </summary>
    GearOption GambleOption(GearItem item, int groupId, out int level_idx)
    {
        // Stays 0 when no option is returned; a returned option always comes with 1.
        level_idx = 0;

        var optionItems = BaseTable< int, GearOption, GearOptionContainer, Evdebex.GameItem.GearOptionTable>.Instance.GetOptionGroup(groupId);

        List<GearOption> targetGroups = new List<GearOption>();

        using (var option = optionItems.GetEnumerator())
        {
            while (option.MoveNext())
            {
                // 글러브가 갖고 있는 옵션은 제외
                List<GearOption> matchingOption = item.Options.FindAll(o => option.Current.Value.Type == o.Type && option.Current.Value.Param == o.Param);
                if (matchingOption != null && matchingOption.Count > 0)
                    continue;// 갖고 있는 옵션

                targetGroups.Add(option.Current.Value);
            }
        }
        // A group whose every entry is already on the item yields null, and the caller skips it.
        if (targetGroups == null || targetGroups.Count == 0) return null;// 이 옵션그룹에는 뽑을 수 있는 옵션이 없으므로 리턴

        List<GearOption> tempGroups = new List<GearOption>();
        foreach (GearOption tg in targetGroups)
        {
            tempGroups.Add(tg);
        }

        // 옵션의 확률이 올라가는 순으로 정렬
        tempGroups.Sort((o1, o2) =>
        {
            return o1.OptionWeight.CompareTo(o2.OptionWeight);
        });

        if (tempGroups != null && tempGroups.Count > 0)
        {
            int tIdx = tempGroups.Count - 1;
            level_idx = 1;
            return tempGroups[tIdx];
        }

        return null;
    }

    /// <summary>
    /// 전투에서 사용될 재료 선택
    /// </summary>
    public void OnChangeMaterialSelection()
    {
        // Sends a request only when the toggle differs from the glove's stored flag; the callback
        // refreshes the root panel whatever the result is.
        if (glove == null)
            return;

        if (_notMaterial != null && _notMaterial.value != glove.NotMaterial)
        {
            GameItemService.RequestGearNotMaterial(glove.sn, _notMaterial.value, (result, resultGlove) =>
            {
                if (_rootPanel != null)
                {
                    _rootPanel.Refresh();
                }
            });
        }
    }

    /// <summary>
    /// 장갑 리스트중 최대 레벨만 표시 toggle
    /// </summary>
    public void OnChangeShowMaxLevel() { OnRefresh(); }
    /// <summary>
    /// Checks run before any mode change; a failed state shows its popup and the current mode
    /// stays.
    /// </summary>
    public void OnClickUpgrade()
    {
        eUpgradeState state = CheckUpgradeState();

        if (state != eUpgradeState.possible)
        {
            FailPopupMessage(state);
            return;
        }

        ChangeGloveAction(GameType.GearUpgradeMode);
    }
    /// <summary>
    /// Validated with CheckExchangeState but opens GearGradeUpMode, for which ChangeGloveAction
    /// stores the glove as the exchange target.
    /// </summary>
    public void OnClickExchange()
    {
        eUpgradeState state = CheckExchangeState();

        if (state != eUpgradeState.possible)
        {
            FailPopupMessage(state);
            return;
        }

        ChangeGloveAction(GameType.GearGradeUpMode);
    }

    /// <summary>
    /// 장갑 능력치 변경으로..
    /// </summary>
    public void OnClickOptionChange()
    {
        // The glove must be stored on GearModifyMode before the switch so the option-change mode
        // finds its target.
        GearModifyMode m = MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearModifyMode) as GearModifyMode;
        m._optionChangeItem = glove;

        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearOptionChangeMode);
    }


    public void OnClickLookChange()
    {
    }

    /// <summary>
    /// Closes the current popup first, then stores the glove on GearManagementMode's field for the
    /// target mode; GearExchangeMode and GearGradeUpMode share the exchange target, and any other
    /// mode just switches.
    /// </summary>
    void ChangeGloveAction(GameType mode)
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();

        GearManagementMode m = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);

        switch (mode)
        {
            case GameType.GearUpgradeMode:
                if (m != null) m._upgradeTargetGearItem = glove;
                break;
            case GameType.GearExchangeMode:
                if (m != null) m._exchangeTargetGearItem = glove;
                break;
            case GameType.GearGradeUpMode:
                if (m != null) m._exchangeTargetGearItem = glove;
                break;
        }

        MonoSingleton<GameManager>.instance.ChangeGameMode(mode);
    }

    /// <summary>
    /// 글러브 획득법 보여주기
    /// </summary>
    public void OnEquipInfoClick()
    {
        // The gain-path text is a string-table key taken from the glove's table row.
        if (gearData == null)
            return;

        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesGainPath_Title"),
            StringTable.Instance.GetItem(gearData.acquisitionPath));
    }
    public void OnClickEquip()
    {
        // Re-checks disableEquip with an explanatory popup, even though RefreshButtonState also
        // disables the button for it.
        if (gearData != null && gearData.disableEquip)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesDisableEquip_Title"),
                            StringTable.Instance.GetItem("Popup_GlovesDisableEquip_Desc"));
            return;
        }

        if (_rootPanel != null)
            _rootPanel.EquipGear(glove);
    }

    public void OnClickUnEquip()
    {
        if (_rootPanel != null)
            _rootPanel.UnEquipGlove(glove);
    }

    private void OnCancleEquip()
    {
        // Only acts while the current mode is GearManagementMode; its menu mode picks the glove or
        // armor cancel, and any other menu mode does nothing.
        if (_rootPanel != null)
        {
            GearManagementMode mode = MonoSingleton<GameModeManager>.instance.curGameMode as GearManagementMode;
            if (mode != null)
            {
                if (mode.menuMode == eMenuMode.GLOVE_MODE)
                    _rootPanel.GloveEquipCancel();
                else if (mode.menuMode == eMenuMode.ARMOR_MODE)
                    _rootPanel.ArmorEquipCancel();
            }
        }
    }


    public void OnShow(long glove_sn, eSelect select)
    {
        // The serial is stored before the -1 check, so OnShow(-1) clears the glove for later
        // refreshes but leaves _select, _rootPanel and visibility unchanged.
        this.gloveSn = glove_sn;
        if (gloveSn == -1)
        {
            return;
        }

        _select = select;
        _rootPanel = FindObjectOfType<UIGearManagementPanel>();

        // Refreshes before activating, so the view appears already filled.
        this.OnRefresh();

        gameObject.SetActive(true);
    }


    public void OnShowDictionary(int gloveItemId)
    {
        this.isShowDictionary = true;
        // Only the item id and a flag change here; gloveSn keeps its last value, and that value is
        // what OnRefresh shows.
        selectedGearItemId = gloveItemId;

        this.gameObject.SetActive(true);
        this.OnRefresh();
    }


    public void OnShowGloveSelct(int gloveItemId)
    {
        this.isShowGloveSelct = true;
        selectedGearItemId = gloveItemId;

        this.gameObject.SetActive(true);
        this.OnRefresh();
    }

    public void OnClose()
    {
        // Cancels a pending equip through the root panel before hiding.
        this.OnCancleEquip();
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Hides both upgrade buttons, then shows one: at or above the level cap the grade-up button,
    /// enabled unless Combine is disabled for the item; below the cap the upgrade button, enabled
    /// unless LevelUp is disabled.
    /// </summary>
    void RefreshButtonState()
    {
        if (glove == null)
            return;

        if (_exchangeButtons != null)
            _exchangeButtons.gameObject.SetActive(false);
        if (_upgradeButton != null)
            _upgradeButton.gameObject.SetActive(false);

        GearItemData gd = GameItemTable.Instance.GetItemData(glove.id) as GearItemData;
        //강화버튼
        if (glove.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove))
        {
            if (_exchangeButtons != null)
            {
                _exchangeButtons.gameObject.SetActive(true);

                UICustomButton cb = _exchangeButtons.GetComponent<UICustomButton>();
                if (cb != null)
                {
                    if (gd.IsDisableUpgrade(DisableUpgrade.Combine))
                    {
                        cb.isEnabled = false;
                    }
                    else
                    {
                        cb.isEnabled = true;
                    }
                }
            }
            
        }
        else
        {
            if (_upgradeButton != null)
            {
                _upgradeButton.gameObject.SetActive(true);

                UICustomButton cb = _upgradeButton.GetComponent<UICustomButton>();
                if (cb != null)
                {
                    if (gd.IsDisableUpgrade(DisableUpgrade.LevelUp))
                    {
                        cb.isEnabled = false;    
                    }
                    else
                    {
                        cb.isEnabled = true;
                    }

                }
            }
        }

        //장착버튼
        if (_equipButton != null)
        {
            // These two constants are compared with the player's level: an RPower glove needs a
            // level of at least the first, and an Honor glove at least the second. For example,
            // with 20 and player level 15, equip is disabled.
            int AGent_NoExchange_OP_ID = (int)ConstantTable.Instance[ConstantsType.AGent_NoExchange_OP_ID];
            int KObn_NoExchange_OP_ID = (int)ConstantTable.Instance[ConstantsType.KObn_NoExchange_OP_ID];

            // Reloads the glove and its row from the serial before the equip checks.
            glove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(this.gloveSn);
            gearData = GameItemTable.Instance.GetGear(glove.id);

            int curPlayerLevel = MonoSingleton<PCDataManager>.instance.level;
            if (gearData.mainOptionType == MainOptionType.RPower
                && curPlayerLevel < AGent_NoExchange_OP_ID)
            {

                _equipButton.isEnabled = false;   //조건 불충족
            }
            else if (gearData.mainOptionType == MainOptionType.Honor
                && curPlayerLevel < KObn_NoExchange_OP_ID)
            {
                _equipButton.isEnabled = false;   //조건 불충족
            }
            else
            {
                _equipButton.isEnabled = !gearData.disableEquip;    //비활성화 조건 파악

                return;
            }
            
        }

    }

    /// <summary>
    /// 판매 가능한지 확인
    /// </summary>
    private bool IsPossibleSell()
    {
        // Shows a fail popup as a side effect when the glove is the default battle gear, so
        // calling this can open UI.
        if (glove == null)
            return false;

        //디폴트 장비는 판매 불가
        if (glove.id == (int)ConstantTable.Instance[ConstantsType.Inven_Battle_Gear_id])
        {
            FailPopupMessage("Popup_GlovesSellFail_Title", "Popup_GlovesSellFail_Des_21001");
            return false;
        }

        return true;
    }

    enum eUpgradeState
    {
        impossible,
        possible,

        // 강화에서 사용
        upgrade_disable,        // 강화 제한
        upgrade_maxLevel,       // 최대 레벨
        upgrade_material,       // 재료 부족

        // 합성에서 사용
        combine_disable,        // 합성 제한
        combine_rarity,         // 레어도가 최대치임
        combine_maxLevel,       // 합성할 장갑이 최대 레벨이 아님
        combine_material,       // 합성 재료 부족
        [System.Obsolete("not used anymore")]
        combine_discord         // 합성장갑과 강화장갑의 레어도가 일치하지 않음
    }

    /// <summary>
    /// The checks run in a fixed order, and the first match wins: disabled upgrade, too few
    /// materials, then level cap. A capped glove with no materials therefore reports the material
    /// shortage.
    /// </summary>
    eUpgradeState CheckUpgradeState()
    {
        if (glove == null)
            return eUpgradeState.impossible;

        GearItemData data = GameItemTable.Instance.GetItemData(glove.id) as GearItemData;

        if (data == null)
            return eUpgradeState.impossible;

        // 강화제한
        if (data.IsDisableUpgrade(DisableUpgrade.LevelUp))
            return eUpgradeState.upgrade_disable;

        int upgradeable = 0;
        List<GameItem> gearList = MaldivesInventory.GetItems(GameItemCategory.GEAR);

        if (gearList != null)
        {
            foreach(GearItem gear in gearList )
            {
                GearItemData item = GameItemTable.Instance.GetItemData(gear.id) as GearItemData; 
                if (item == null)
                    continue;

                // 장갑은 보유중이지만 재료비할 수 있음.
                if (item.IsDisableMaterial(DisableMaterial.LevelUp))
                    continue;

                // The count includes the glove itself when its data allows it as a material, so at
                // least 2 are needed; with only the glove counted, the result is upgrade_material.
                upgradeable++;
            }
        }

        // 보유중인 장갑은 본인 제외하고 재료로 사용할 수 있는 장갑이 최소 1개 이상은 가지고 있어야 합니다.
        if (upgradeable <= 1)
            return eUpgradeState.upgrade_material;

        if (glove.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove))
            return eUpgradeState.upgrade_maxLevel;

        return eUpgradeState.possible;
    }

    /// <summary>
    /// The order is disabled combine, maximum rarity, then level; combining needs the level to
    /// equal the current cap exactly.
    /// </summary>
    eUpgradeState CheckExchangeState()
    {
        if (glove == null)
            return eUpgradeState.impossible;

        GearItemData  data = GameItemTable.Instance.GetItemData(glove.id) as GearItemData;
        if (data == null)
            return eUpgradeState.impossible;

        // 합성제한
        if (data.IsDisableUpgrade(DisableUpgrade.Combine))
            return eUpgradeState.combine_disable;

        int combinable = 0;
        List<GameItem> gearList = MaldivesInventory.GetItems(GameItemCategory.GEAR);

        if (gearList != null)
        {
            foreach (GearItem gear in gearList )
            {
                if (gear == null)
                    continue;

                GearItemData item = GameItemTable.Instance.GetItemData(gear.id) as GearItemData;
                if( item == null )
                    continue;

                if (item.rarity == data.rarity)
                {
                    // 합성재료가 될 수 없는 경우
                    if (item.IsDisableMaterial(DisableMaterial.Combine))
                        continue;

                    combinable++;
                }
            }
        }

        if (data.rarity == GameItemTable.Instance.GloveMaxRarity)
            return eUpgradeState.combine_rarity;    // 장갑 레어도 최대치

        if (glove.level != CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove))
            return eUpgradeState.combine_maxLevel;    // 장갑 최대 레벨 필요

        return eUpgradeState.possible;
    }

    /// <summary>
    /// Both arguments are string-table keys, resolved before the popup is shown.
    /// </summary>
    void FailPopupMessage(string title, string desc)
    {
        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem(title),
            StringTable.Instance.GetItem(desc), true);
    }

    void FailPopupMessage(eUpgradeState state)
    {
        // impossible, possible and any state without a case show nothing.
        switch (state)
        {
            case eUpgradeState.upgrade_disable:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgrade_FailGuide_Desc");
                break;
            case eUpgradeState.upgrade_maxLevel:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgrade_FailGuide_Desc_MaxLv");
                break;
            case eUpgradeState.upgrade_material:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgradeMeterialNone_Desc");
                break;

            case eUpgradeState.combine_disable:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvert_FailGuide_Desc");
                break;
            case eUpgradeState.combine_rarity:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvertGuide_Des_MaxRarity");
                break;
            case eUpgradeState.combine_maxLevel:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvertGuide_Des");
                break;
            case eUpgradeState.combine_material:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvertGuide_Des_NoMaterial");
                break;
        }
    }
}
