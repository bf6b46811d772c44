/*
 * Fills the glove level-up success panel and exposes entry points for a PlayMaker FSM. Init stores
 * the new and previous gear. It then builds a non-clickable item view, hidden new-icons, the level
 * labels, the exp gauge, the type and name, and the main option display, and hides the button.
 * SetAnimTarget writes the Animation objects it finds into named FSM variables, so the FSM
 * animates objects spawned at runtime. StartActions sends "play" to the FSM. The public
 * ShowNewIcon methods read clip names back from FSM variables, OnFinishActions reveals the button,
 * and OnClose sends OnOK to the parent.
 */
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.Xml;
using System.Collections;
using UnityEngine;
using StringTable = Evdebex.StringTable;

public class UIGloveLevelupSuccess : MonoBehaviour
{
    [SerializeField]
    protected PlayMakerFSM _FSM;
    [SerializeField]
    protected GameObject _Button;

    [SerializeField]
    protected GameObject _GearItemPrefab;
    [SerializeField]
    protected Transform _GearItemTarget;
    [SerializeField]
    protected GameObject _NewIconPrefab;
    [SerializeField]
    protected Transform _NewIconTargetLevel;
    [SerializeField]
    protected Transform _NewIconTargetOption;

    [SerializeField]
    protected UILabel curlevel;
    [SerializeField]
    protected UILabel maxlevel;
    [SerializeField]
    protected UILabelHelper gloveName;
    [SerializeField]
    protected UILabelHelper gloveType;
    [SerializeField]
    private UIScoringNaturalNumber scoring;
    [SerializeField]
    protected Transform _MainOptionTarget;
    [SerializeField]
    protected UIGrid _SubOptionTarget;
    [SerializeField]
    protected GameObject _MainOptionPrefab;
    [SerializeField]
    protected GameObject _SubOptionPrefab;

    [SerializeField]
    protected string _VarNameGloveAnimTarget;
    [SerializeField]
    protected string _VarNameOptionAnimTarget;
    [SerializeField]
    protected string _VarNameLevelNewIconAnimName;
    [SerializeField]
    protected string _VarNameOpionNewIconAnimName;

    protected GearItem              item;
    protected GearItem              prevItem;
    protected GearItemData          itemData;

    protected GameObject newOptionObject;
    protected UINewIcon newIconLevel;
    protected UINewIcon newIconOption;

    /// <summary>
    /// Works even when no label is assigned: reading gives an empty string and writes are dropped.
    /// txtMaxLevel behaves the same way.
    /// </summary>
    protected string txtCurLevel
    {
        get { return curlevel != null ? curlevel.text : string.Empty; }
        set { if (curlevel != null) curlevel.text = value; }
    }
    
    protected string txtMaxLevel
    {
        get { return maxlevel != null ? maxlevel.text : string.Empty; }
        set { if (maxlevel != null) maxlevel.text = value; }
    }


    /// <summary>
    /// A null curGlove leaves every field as it was before the call. Later steps dereference
    /// itemData, the table entry cast as GearItemData, and SetOptions also reads prevItem.
    /// </summary>
    public virtual void Init(GearItem curGlove, GearItem prevGlove)
    {
        // 장비정보 설정
        if (curGlove == null)
            return;

        item = curGlove;
        prevItem = prevGlove;
        itemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;

        UIGloveShopListItem glove = GameObjectUtils.AttatchObject<UIGloveShopListItem>(_GearItemTarget, _GearItemPrefab);
        if (glove != null)
        {
            glove.init(item, (GameObject)null, true);
            // Turning off the collider stops the showcase item from reacting to taps like a shop
            // list entry.
            glove.GetComponent<Collider>().enabled = false;

            SetAnimTarget(glove.gameObject, _VarNameGloveAnimTarget);
        }

        CreateNewIcons();
        
        // label
        int curLevel = item != null ? item.level : 1;
        int maxLevel = CommonLogicFunc.GetGearCurMaxUpgradeLevel(item);
        txtCurLevel = xBaseTable.Format("Popup_GlovesUpgrade_NowLevel", curLevel);
        txtMaxLevel = xBaseTable.Format("Popup_GlovesUpgrade_MaxLevel", maxLevel);

        // expgauge
        if (scoring != null)
            scoring.Init(curGlove.Exp, 0, (int)xConstantsTable.Get(Evdebex.Constants.ConstantsType.GEAR_ACQUIRED_LEVEL_MAX_EXP));

        // gear type
        if (gloveType != null)
            gloveType.DoRefresh(xBaseTable.GetItem(itemData.mainOptionTypeString));

        // name
        if (gloveName != null)
        {
            string localedName = xBaseTable.GetItem(itemData.nameID);
            gloveName.SetTextWithId("Popup_GlovesUpgrade_GlovesName_Color", localedName);
        }

        SetOptions(itemData);

        ShowButton(false);
    }

    /// <summary>
    /// Both icons come from the same prefab and start hidden. ShowNewIconLevel and
    /// ShowNewIconOption reveal them later.
    /// </summary>
    protected virtual void CreateNewIcons()
    {
        newIconLevel = GameObjectUtils.AttatchObject<UINewIcon>(_NewIconTargetLevel, _NewIconPrefab);
        if (newIconLevel != null)
            newIconLevel.Hide();

        newIconOption = GameObjectUtils.AttatchObject<UINewIcon>(_NewIconTargetOption, _NewIconPrefab);
        if (newIconOption != null)
            newIconOption.Hide();
    }

    public void StartActions()
    {
        if (_FSM != null)
            _FSM.SendEvent("play");

        StartCoroutine(WaitActionEnd());
    }

    /// <summary>
    /// Waits a fixed 2 seconds rather than for the FSM to finish. It then sends "EffectDone" only
    /// when a TutorialManager exists and a tutorial is running.
    /// </summary>
    IEnumerator WaitActionEnd()
    {
        yield return YieldInstructionCache.WaitForSeconds(2f);
        if (MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.isTutorial)
            MonoSingleton<TutorialManager>.instance.SendEvent("EffectDone");
    }

    /// <summary>
    /// Main-group options go to the main target. Every other option, including a null one, goes to
    /// the sub-option grid, or to null when no grid is assigned.
    /// </summary>
    protected Transform GetOptionTarget(GearOption option)
    {
        if (option != null && option.GroupType == GearOptionGroupType.MAIN)
            return _MainOptionTarget;

        return _SubOptionTarget != null ? _SubOptionTarget.transform : null;
    }

    protected GameObject GetOptionPrefab(GearOption option)
    {
        if (option != null && option.GroupType == GearOptionGroupType.MAIN)
            return _MainOptionPrefab;

        return _SubOptionPrefab;
    }

    protected virtual void SetOptions(GearItemData gearData)
    {
        // The limit-break counts and maxGearItem feed only the branch for an option with no data.
        int limitBreakCount = CommonLogicFunc.GetCurrentLimitBreakCount(item);
        int maxLimitBreak = gearData.OptionGroupIDs.Count;

        int setOptionCount = item.Options != null ? item.Options.Count : 0;
        GearItem maxGearItem = MonoSingleton<GameItemManager>.instance.GetGearItem(gearData.itemID);

        // The loop runs only for index 0, so only the first entry of item.Options is displayed. An
        // item with no options shows nothing here.
        for (int i = 0; i < 1; ++i)
        {
            GearOption option = null;
            if (i < setOptionCount)
                option = item.Options[i];

            if (option == null)
                continue;

            Transform parent = GetOptionTarget(option);
            GameObject go = GetOptionPrefab(option);
            if (parent == null || go == null)
                continue;

            UIGearOptionContainer container = GameObjectUtils.AttatchObject<UIGearOptionContainer>(parent, go);
            if (option != null)
            {
                int index = item.GetOptionLevelIndex(option);
                // The value comes from the option's level index on the current item. For a main
                // option, the value from the previous item's index is shown next to it as the old
                // value.
                int value = option.GetValueFromLevelIndex(index);

                if (option.GroupType == GearOptionGroupType.MAIN)
                {
                    SetAnimTarget(container.gameObject, _VarNameOptionAnimTarget);
                    
                    // The old value is taken from the previous item's option level index, and
                    // this needs prevItem to be non-null.
                    int oldValue = option.GetValueFromLevelIndex(prevItem.GetOptionLevelIndex(option));

                    container.Set(option, value, oldValue);

                    // Keeps the main option's container so later steps can reach the object that
                    // was shown.
                    newOptionObject = container.gameObject;
                }
                else
                {
                    container.Set(option, value);
                }
            }
            else
            {
                if (limitBreakCount < CommonLogicFunc.LimitBreakCount)
                    container.SetLockExceed(++limitBreakCount);
                else
                    container.Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(maxGearItem));
            }
        }

        if (_SubOptionTarget != null)
            _SubOptionTarget.repositionNow = true;
    }

    /// <summary>
    /// GetComponentInChildren skips inactive objects by default, so an inactive target is turned on
    /// for the search and then turned back off. That restores its original state while the FSM
    /// variable still points at the found Animation's object.
    /// </summary>
    protected void SetAnimTarget(GameObject go, string varName)
    {
        bool noActive = false;
        if (!go.activeSelf)
        {
            go.SetActive(true);
            noActive = true;
        }

        Animation ani = go.GetComponent<Animation>();
        if (ani == null)
            ani = go.GetComponentInChildren<Animation>();

        if (ani != null)
            PlayMakerUtils.SetVariable(_FSM, varName, ani.gameObject);

        if (noActive)
            go.SetActive(false);
    }

    public virtual void ShowNewIconLevel()
    {
        if (newIconLevel == null)
            return;

        string animName = string.Empty;
        // The clip name comes from the FSM variable named by _VarNameLevelNewIconAnimName, so the
        // FSM chooses which animation plays.
        PlayMakerUtils.GetVariable(_FSM, _VarNameLevelNewIconAnimName, out animName);

        newIconLevel.Show(animName);
    }

    public virtual void ShowNewIconOption()
    {
        if (newIconOption == null)
            return;

        string animName = string.Empty;
        PlayMakerUtils.GetVariable(_FSM, _VarNameOpionNewIconAnimName, out animName);

        newIconOption.Show(animName);
    }

    public virtual void HideNewIcons()
    {
        if(newIconLevel != null)
            newIconLevel.Hide();

        if(newIconOption != null)
            newIconOption.Hide();
    }

    public virtual void OnFinishActions()
    {
        ShowButton(true);
    }

    public void OnClose()
    {
        // DontRequireReceiver means no error is raised if no component on the parent handles OnOK.
        this.transform.parent.SendMessage("OnOK", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Does nothing in this class; subclasses override it.
    /// </summary>
    public virtual void ResetForReplay()
    {
    }

    /// <summary>
    /// Does nothing when no button is assigned.
    /// </summary>
    protected virtual void ShowButton(bool show)
    {
        if (_Button == null)
            return;

        _Button.SetActive(show);
    }
}
