/*
 * Popup that rerolls a gear item's non-main options and shows the before and after values side by
 * side. OnCreate loads the item and its data by the serial in the intent, shows the cost and fills
 * both columns from the current item. After-column slots holding changeable options are collected
 * in changeItems and registered as animation targets on the PlayMaker FSM. Lock toggles build the
 * optionFixed flags, which feed the cost and keep locked values visible. When a result arrives,
 * the changed options and their sound names go into changeItems and the FSM plays; OnPlayFinished
 * then shows the result buttons.
 */
using System.Collections.Generic;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

/// <summary>
/// 기어 옵션 변경 팝업
/// </summary>
public class UIGloveOptionChangePopup : UIPopupActivity
{
    [SerializeField]
    protected PlayMakerFSM _FSM;
    [SerializeField]
    protected List<UIGearOptionContainer> beforeOptions;
    [SerializeField]
    protected List<UIGearOptionContainer> afterOptions;
    [SerializeField]
    protected Transform _MainOptionBeforeTarget;
    [SerializeField]
    protected Transform _MainOptionAfterTarget;
    [SerializeField]
    protected UIGrid _SubOptionBeforeTarget;
    [SerializeField]
    protected UIGrid _SubOptionAfterTarget;
    [SerializeField]
    private UILabelHelper _LabelCost;
    [SerializeField]
    private GameObject _ButtonsBefore;
    [SerializeField]
    private GameObject _ButtonsAfter;

    /// <summary>
    /// FSM variable names, one per change slot, that receive the animation object for that slot.
    /// </summary>
    [SerializeField] 
    protected string[] _VarNameOptionTargets;
    /// <summary>
    /// FSM variable names, one per change slot, that receive the sound file name.
    /// </summary>
    [SerializeField] 
    protected string[] _VarNameOptionSfxNames;
    /// <summary>
    /// Rarities up to this value use the normal sound; higher rarities use the rare sound.
    /// </summary>
    [SerializeField] 
    protected int _SfxRarity;
    [SerializeField] 
    protected string _SfxNameNormal;
    [SerializeField] 
    protected string _SfxNameRare;

    [SerializeField]
    protected UIToggle _lockOption1;
    [SerializeField]
    protected UIToggle _lockOption2;
    [SerializeField]
    protected UIToggle _lockOption3;
    [SerializeField]
    protected UIToggle _lockOption4;

    protected GearItem before;
    protected GearItem after;
    protected GearItemData itemData;
    /// <summary>
    /// Set while a change is pending so repeated clicks are ignored; cleared when a result arrives.
    /// </summary>
    protected bool isWaitResult;
    /// <summary>
    /// After-column containers for changeable options, in option order; entry n corresponds to the
    /// nth FSM variable name.
    /// </summary>
    protected List<UIGearOptionContainer> changeItems = new List<UIGearOptionContainer>();

    /// <summary>
    /// One bit per lock toggle, Option_1 to Option_4.
    /// </summary>
    protected GloveFixedOption optionFixed; //선택한 고정옵션들

    /// <summary>
    /// Both columns start from the current item; the after pass also collects changeItems.
    /// </summary>
    private void Init()
    {
        if (before != null)
        {
            SetOptions(before, false);
            SetOptions(before, true);
        }

        ShowButtons(false);

        UpdateFixedOption();
    }
    
    private bool IsChangeTarget(GearOption option)
    {
        if (option == null) return false;

        // Every option except the main option counts as changeable.
        return !(option.GroupType == GearOptionGroupType.MainOption);
    }

    protected List<UIGearOptionContainer> GetOptionTarget(bool isBefore)
    {
        return isBefore ? beforeOptions : afterOptions;
    }

    protected string GetVarNameSfxName(int index)
    {
        // A missing name yields an empty string.
        if (_VarNameOptionSfxNames == null || index >= _VarNameOptionSfxNames.Length)
        {
            return string.Empty;
        }

        return _VarNameOptionSfxNames[index];
    }

    protected string GetSfxName(GearOption option)
    {
        if (option == null) return string.Empty;

        // With _SfxRarity 2, a rarity-2 option gets the normal sound and a rarity-3 option gets
        // the rare one.
        return (option.Rarity <= _SfxRarity) ? _SfxNameNormal : _SfxNameRare;
    }

    protected void SetAnimTarget(GameObject go, int index)
    {
        if (_VarNameOptionTargets == null || index >= _VarNameOptionTargets.Length)
        {
            return;
        }

        string varName = _VarNameOptionTargets[index];

        // An inactive object is switched on for the Animation lookup and switched off again
        // afterwards.
        bool deactive = false;
        if (!go.activeSelf)
        {
            go.SetActive(true);
            deactive = true;
        }

        Animation anim = go.GetComponent<Animation>();
        if (anim == null)
        {
            anim = go.GetComponentInChildren<Animation>();
        }
        
        if (anim != null)
        {
            PlayMakerUtils.SetVariable(_FSM, varName, anim.gameObject);
        }

        if (deactive)
        {
            go.SetActive(false);
        }
    }

    private void SetOptions(GearItem glove, bool isBefore)
    {
        int limitBreakCount = CommonLogicFunc.GetCurrentLimitBreakCount(glove);
        // The row count comes from the item data's option groups, not from the item. Slots past
        // the item's own options show the gear's current max upgrade level, and the whole pass is
        // skipped when there are fewer containers than rows.
        int baseCount = itemData.OptionGroupIDs.Count;
       
        int subCount = (glove.Options != null) ? glove.Options.Count : 0;
        for (int i = 0; i < baseCount; i++)
        {
            GearOption option = null;
            if (i < subCount)
            {
                option = glove.Options[i];
            }

            List<UIGearOptionContainer> optionTargets = GetOptionTarget(isBefore);
            if (optionTargets == null || optionTargets.Count < baseCount)
            {
                continue;
            }

            UIGearOptionContainer target = optionTargets[i];
            if (option != null)
            {
                int optionLevelIndex = glove.GetOptionLevelIndex(option);
                int curValue = option.GetValueFromLevelIndex(optionLevelIndex);
                target.Set(option, curValue);
                // In the after column, changeable options are set again without a value and
                // registered as change slots.
                if (!isBefore && IsChangeTarget(option))
                {
                    target.Set(option);
                    SetAnimTarget(target.gameObject, changeItems.Count);
                    changeItems.Add(target);
                }
            }
            else
            {
                target.Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove)); //해당 기어의 현재 최고옵션 등급,
            }
        }
    }

    /// <summary>
    /// Walks the result item's options, skips main options, and fills change slots in order until
    /// they run out; each slot also gets its sound name in the FSM.
    /// </summary>
    private void UpdateOptions(GearItem glove)
    {
        int subCount = (glove.Options != null) ? glove.Options.Count : 0;

        int len = 0;
        int targetIndex = 0;
        for (; len < subCount; ++len)
        {
            GearOption option = glove.Options[len];
            if (!IsChangeTarget(option))
            {
                continue;
            }

            //변경 아이템이 이미 지원되는 곳을 넘었다면..
            if (targetIndex >= changeItems.Count)
            {
                break;
            }

            UIGearOptionContainer target = changeItems[targetIndex];
            int optionLevelIndex = glove.GetOptionLevelIndex(option);
            int curValue = option.GetValueFromLevelIndex(optionLevelIndex);
            target.Refresh(option, curValue);

            string varName = GetVarNameSfxName(targetIndex);
            string fileName = GetSfxName(option);
            PlayMakerUtils.SetVariable(_FSM, varName, fileName);

            ++targetIndex;
        }
    }

    /// <summary>
    /// 선택한 고정옵션들 토글UI 업데이트 , 해당 글러브의 현재 고정옵션 상태로 셋팅..
    /// </summary>
    private void UpdateFixedOption()
    {
        // Each toggle reflects whether its bit is set; null toggles are skipped.
        if (_lockOption1 != null)
            _lockOption1.value = (optionFixed & GloveFixedOption.Option_1) == GloveFixedOption.Option_1;
        if (_lockOption2 != null)
            _lockOption2.value = (optionFixed & GloveFixedOption.Option_2) == GloveFixedOption.Option_2;
        if (_lockOption3 != null)
            _lockOption3.value = (optionFixed & GloveFixedOption.Option_3) == GloveFixedOption.Option_3;
        if (_lockOption4 != null)
            _lockOption4.value = (optionFixed & GloveFixedOption.Option_4) == GloveFixedOption.Option_4;
    }

    protected void ShowButtons(bool isResult)
    {
        if (_ButtonsBefore != null)
        {
            _ButtonsBefore.SetActive(!isResult);
        }

        if (_ButtonsAfter != null)
        {
            _ButtonsAfter.SetActive(isResult);
        }
    }

    protected void HideButtons()
    {
        if (_ButtonsBefore != null)
        {
            _ButtonsBefore.SetActive(false);
        }

        if (_ButtonsAfter != null)
        {
            _ButtonsAfter.SetActive(false);
        }

        SetTogglesEnable(false);
    }

    /// <summary>
    /// 옵션변경 price= 값 변경되는부분 
    /// </summary>
    private void UpdateCostText()
    {
        if (_LabelCost == null)
        {
            return;
        }

        long cost = GetCost();
        _LabelCost.DoRefresh(cost);
    }

    private void UpdateFSMFixedOption()
    {
        // Sends the same four bits as the toggles to the FSM bools "2_FixedOption" through
        // "5_FixedOption".
        _FSM.FsmVariables.FindFsmBool("2_FixedOption").Value = (optionFixed & GloveFixedOption.Option_1) == GloveFixedOption.Option_1;
        _FSM.FsmVariables.FindFsmBool("3_FixedOption").Value = (optionFixed & GloveFixedOption.Option_2) == GloveFixedOption.Option_2;
        _FSM.FsmVariables.FindFsmBool("4_FixedOption").Value = (optionFixed & GloveFixedOption.Option_3) == GloveFixedOption.Option_3;
        _FSM.FsmVariables.FindFsmBool("5_FixedOption").Value = (optionFixed & GloveFixedOption.Option_4) == GloveFixedOption.Option_4;
    }

    /// <summary>
    /// Buttons and toggles stay hidden while the FSM "play" event runs; OnPlayFinished shows the
    /// result buttons.
    /// </summary>
    private void Play()
    {
        HideButtons();

        if (_FSM != null)
        {
            _FSM.SendEvent("play");
        }
    }

    public void OnPlayFinished()
    {
        ShowButtons(true);
    }

    /// <summary>
    /// Hides the buttons and switches each change slot to the Unknown display.
    /// </summary>
    public void Reset()
    {
        HideButtons();

        if (changeItems == null || changeItems.Count == 0)
        {
            return;
        }


        for (int i = 0; i < changeItems.Count; ++i)
        {
            changeItems[i].Show(UIGearOptionContainer.OptionItemType.Unknown);
        }
    }

    public void OnInfoClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.GearOptionChange);
    }

    public override void OnCreate(Intent it)
    {
        long sn = (long)it["ITEM_SN"];

        before = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(sn);
        itemData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(sn);
        if (before == null)
        {
            return;
        }

        UpdateCostText();
        Init();
    }

    public override void OnClose()
    {

    }

    public override void OnCancel()
    {
        base.OnCancel();
        // Notifies the current panel that the popup has closed.
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnGearOptionPopupClosed");
    }

    protected long GetCost()
    {
        if (itemData == null)
        {
            return 0;
        }
     
        // The cost depends on which options are locked.
        return CommonLogicFunc.GetGloveOptionChangeCost(itemData, false, optionFixed);
    }

    /// <summary>
    /// 고정옵션 용 토글
    /// </summary>
    /// <param name="curToggle"></param>
    public void OnFixedOption(UIToggle curToggle)
    {
        //변경될 대상 옵션의 수..
        var changeOptFilter = before.Options.FindAll(o => o.GroupType != GearOptionGroupType.MainOption);

        // Runs on each toggle change. It checks the toggles up to the number of changeable
        // options; if every non-null one is checked, it shows a warning, unchecks the clicked
        // toggle and leaves the flags unchanged.
        bool checkedAll = false;
        UIToggle[] uitoggles = { _lockOption1, _lockOption2, _lockOption3, _lockOption4 };

        for (int i = 0; i < changeOptFilter.Count; i++)
        {
            if (uitoggles[i] == null) continue;
            if (uitoggles[i].value == false)
            {
                checkedAll = false;
                break;
            }
            else
                checkedAll = true;
        }

        //모든 토글이 눌려있다면 경고창 표출
        if (checkedAll)
        {
            var title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesAllOptionFix_Title");
            var message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesAllOptionFix_Desc");
            UIPopupUtil.ShowCommonPopup(title, message);
            //체크 표시도 해지해준다.
            curToggle.value = false;
            return;
        }

        // Otherwise each changeable option's lock bit follows its toggle, and a locked option
        // shows its current value in the after column. afterOptions is indexed one past the
        // position: the second changeable option uses afterOptions[2] and Option_2.
        GloveFixedOption[] glovefixedList = {GloveFixedOption.Option_1, GloveFixedOption.Option_2, GloveFixedOption.Option_3, GloveFixedOption.Option_4 };
        
        //비포 옵션에 해당하는 그릇에 옵션 값 셋팅!
        for (int i = 0; i < changeOptFilter.Count; i++)
        {
            var option = changeOptFilter[i];
            
            int optionLevelIndex = before.GetOptionLevelIndex(option);
            int curValue = option.GetValueFromLevelIndex(optionLevelIndex);
            if (uitoggles[i].value)
            {
                afterOptions[i+1].Set(option, curValue);
                optionFixed = optionFixed | glovefixedList[i];
            }
            else
            {
                afterOptions[i+1].Set(option);
                optionFixed = optionFixed & ~glovefixedList[i];
            }
        }

        UpdateCostText();
    }

    /// <summary>
    /// Returns when a change is pending or the money check fails; otherwise it marks the change as
    /// pending and hides the buttons.
    /// </summary>
    public void OnChangeClick()
    {
        if (isWaitResult)
        {
            return;
        }
        long cost = GetCost();
        if (!UIPopupShortcut.CheckMoney(cost, true, true))
        {
            return;
        }

        isWaitResult = true;

        HideButtons();
    }

    protected void OnResultOptionChange(MaldivesResult result, GearItem targetGlove,GearItem resultGlove)
    {
        // Pending is cleared before the success check, so after a failure the player can try
        // again.
        isWaitResult = false;
        if (!result.isSuccess)
        {
            UIPopupShortcut.CreateServerRequestFailed(result, null);
            return;
        }
        // The FSM lock flags are set before the result options are shown and played.
        UpdateFSMFixedOption();

        after = resultGlove;

        UpdateOptions(after);
        Play();
    }

    /// <summary>
    /// Enables or disables the four lock toggles; null toggles are skipped.
    /// </summary>
    private void SetTogglesEnable(bool enabled)
    {
        UIToggle[] toggles = { _lockOption1, _lockOption2, _lockOption3, _lockOption4 };
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i] == null)
                continue;
            toggles[i].enabled = enabled;
        }
    }
}
