/*
 * Renders one skill slot from a skill and its table data: a lock overlay, an equip mark, a new
 * mark, a complete mark, the level text, upgrade notices and an upgrade progress bar and
 * countdown. SetSkillIcon is the single entry point. It first works out one display state from the
 * skill's upgrade status, and every other widget update then reads that state. While an upgrade
 * runs, two coroutines poll the end time against the current UTC clock to move the slider and
 * rewrite the countdown. UISkillOption is a separate serializable helper that shows one ability
 * line of a skill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TelteRex.Util;

using Evdebex.StringTable;

using Champion;
using Champion.Game;
using Champion.UI;

using Evdebex.Skill;
using Evdebex.Xml;
using Evdebex.Clan;

/// <summary>
/// Every serialized widget is optional: each update step checks its widget for null and skips it,
/// so one prefab can wire only the parts it needs.
/// </summary>
public class UISkillIcon : MonoBehaviour
{
    public enum eSkillIconState
    {
        Unlock = 0,
        Lock,
        Upgrading,
        Complete,
    }

    #region Serialize Variables
    [SerializeField]
    UILabel level = null;
    [SerializeField]
    UITexture iconSkill = null;
    [SerializeField]
    UISlider timer = null;
    [SerializeField]
    UILabel upgradeInfo = null;

    [SerializeField]
    GameObject upgradeIcon = null;
    [SerializeField]
    GameObject upgradeCancelBtn = null;
    [SerializeField]
    UILabel timerLabel = null;
    [SerializeField]
    bool isSimpleTimerLabel = false;

    [SerializeField]
    GameObject equip = null;
    [SerializeField]
    GameObject lockObj = null;
    [SerializeField]
    GameObject newMark = null;
    [SerializeField]
    GameObject completeMark = null;

    [SerializeField]
    UILabel immediatelyGold = null;
    #endregion

    /// <summary>
    /// Handles of the running slider and countdown coroutines, kept so that a later SetSkillIcon
    /// can stop them before it starts new ones.
    /// </summary>
    Coroutine Timer = null;
    Coroutine TimerLabel = null;

    BaseSkillItem skill = null;
    SkillItemData data = null;
    int skillPresetIdx = 0;
    eSkillIconState curState = eSkillIconState.Lock;
    bool isToolTipSetting = false;
    eSkillIconType _IconType;

    /// <summary>
    /// When itemData is null, the table data comes from item.data. When both are null, data is null
    /// and the icon shows as locked with no level text. The state is reset to Lock first, so a
    /// reused icon never keeps the state of its previous skill.
    /// </summary>
    public void SetSkillIcon(BaseSkillItem item, SkillItemData itemData = null, int presetIdx = 0, eSkillIconType IconType = eSkillIconType.Normal)
    {
        skill = item;
        if (itemData == null && item != null)
        {
            data = item.data;
        }
        else
            data = itemData;

        skillPresetIdx = presetIdx;
        _IconType = IconType;

        curState = eSkillIconState.Lock;

        SkillItemSetting();
        SkillItemDataSetting();
        UpdateState();
    }

    /// <summary>
    /// The order matters here: curState must be final before UpdateTimer, UpdateMark and UpdateUI
    /// run, because all of them branch on it.
    /// </summary>
    private void SkillItemSetting()
    {
        if (skill == null)
            curState = eSkillIconState.Lock;
        else
            curState = eSkillIconState.Unlock;

        // Only SkillItem carries an upgrade status. Other BaseSkillItem kinds stay at Unlock, so
        // they never show a timer or a complete mark.
        if (skill != null && skill is SkillItem)
        {
            var skillItem = skill as SkillItem;
            if (skillItem.UpgradeStatus == SkillUpgradeStatus.Upgraded)
                curState = eSkillIconState.Complete;

            else if (skillItem.UpgradeStatus == SkillUpgradeStatus.Upgrading)
                curState = eSkillIconState.Upgrading;
        }

        UpdateTimer();
        UpdateMark();
        UpdateBaseInfo();
        UpdateUI();
    }

    void SkillItemDataSetting()
    {
        if (iconSkill != null)
            iconSkill.Set(data);
    }

    void UpdateBaseInfo()
    {
        if (level == null)
            return;
      
        // The level label stays hidden for an empty slot, so no text is formatted without a skill.
        level.gameObject.SetActive(skill != null);

        if (skill == null)
            return;
        
        var currentLv = skill.GetSkillTotalLevel();
        var maxSkillLv = skill.GetSkillAbilityMaxLv();
        // The format key depends on whether the total level has reached the table maximum. The
        // value shown is the display level, which may differ from the total level used to choose
        // the key.
        level.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(GetLevelString(currentLv), skill.GetDisplaySkillLevel());
    }

    /// <summary>
    /// Returns an empty key when data is null or when the icon type matches none of the cases
    /// below. The Max variant is chosen only when the level is exactly equal to data.MaxLevel.
    /// </summary>
    string GetLevelString(int level)
    {
        if (data == null)
            return string.Empty;

        string key = string.Empty;
        switch (_IconType)
        {
            case eSkillIconType.Normal:
            case eSkillIconType.ItemList:
                key = level == data.MaxLevel ? "Scene_Skill_List_SkillLv_Max" : "Scene_Skill_List_SkillLv";
                break;

            case eSkillIconType.Equip:
                key = level == data.MaxLevel ? "Scene_Skill_SkillIcon_Lv_MAX" : "Scene_Skill_SkillIcon_Lv";
                break;

            case eSkillIconType.Tooltip:
                key = level == data.MaxLevel ? "Scene_Skill_ToolTip_SkillLV_Max" : "Scene_Skill_ToolTip_SkillLV";
                break;
        }
        return key;
    }

    void UpdateMark()
    {
        if (equip != null)
        {
            // Equip and new marks are looked up by skill ID in global player data, so they can
            // change between calls even for the same skill.
            var isEquip = skill != null && MonoSingleton<PCDataManager>.instance.IsEquipSkill(skill.Skill_ID);
            equip.SetActive(isEquip);
        }

        if (completeMark != null)
        {
            completeMark.SetActive(skill != null && curState == eSkillIconState.Complete);
        }

        if (newMark != null)
        {
            bool isNew = skill != null && skill.Skill_ID.IsNewSkill();
            newMark.SetActive(isNew);
        }
    }

    void UpdateState()
    {
        if (lockObj == null)
            return;
        lockObj.SetActive(this.curState == eSkillIconState.Lock);
    }

    /// <summary>
    /// The routines are created on every call, but SetTimer starts them only in the Upgrading
    /// state.
    /// </summary>
    void UpdateTimer()
    {
        if (timer != null)
        {
            SetTimer(timer.gameObject, ref Timer, OnTimer());
        }

        if (timerLabel != null)
        {
            SetTimer(timerLabel.gameObject, ref TimerLabel, OnTimerLabel());
        }
    }

    void UpdateUI()
    {
        if (upgradeInfo != null)
        {
            // Any state other than Upgrading, including Lock and Unlock, selects the completion
            // notice text.
            upgradeInfo.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(curState == eSkillIconState.Upgrading ? "Scene_Skill_Upgrade_Notice" : "Scene_Skill_UpgradeComplete_Notice");
        }

        if (upgradeIcon != null)
        {
            upgradeIcon.SetActive(curState == eSkillIconState.Upgrading);
        }

        if (upgradeCancelBtn != null)
        {
            upgradeCancelBtn.SetActive(curState == eSkillIconState.Upgrading);
        }

        // Runs after SetTimer has left the label active for Complete, and replaces its text with a
        // static completion message, because no countdown coroutine runs in that state.
        if (timerLabel != null && curState == eSkillIconState.Complete)
        {
            timerLabel.text = isSimpleTimerLabel ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_UpgradeComplete_Notice") : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_List_SkillUpgrade_Complete");
        }
    }

    /// <summary>
    /// The coroutine is passed by ref, so stopping and starting here writes straight back into the
    /// Timer or TimerLabel field. Whatever runs is stopped first, so repeated calls never stack two
    /// loops on one widget. The widget stays visible for both Upgrading and Complete, but it only
    /// animates while Upgrading.
    /// </summary>
    void SetTimer(GameObject widget, ref Coroutine coroutine, IEnumerator routine)
    {
        if (widget != null)
        {
            if (skill != null)
            {
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                    coroutine = null;
                }

                widget.SetActive(curState == eSkillIconState.Upgrading || curState == eSkillIconState.Complete);

                if (curState == eSkillIconState.Upgrading)
                {
                    coroutine = StartCoroutine(routine);
                }
            }
            else
                widget.SetActive(false);
        }
    }

    IEnumerator OnTimer()
    {
        Evdebex.Skill.SkillItem convertSkillItem = null;
        if (skill != null && skill is Evdebex.Skill.SkillItem)
        {
            convertSkillItem = skill as Evdebex.Skill.SkillItem;
        }

        if (convertSkillItem == null)
            yield break;

        // Both durations are measured in seconds from the skill's stored start and end times
        // against CommonUtil.UTCNow.
        float remainTime = (float)(convertSkillItem.UpgradeEndTime - CommonUtil.UTCNow).TotalSeconds;
        float totalTime = (float)(convertSkillItem.UpgradeEndTime - convertSkillItem.UpgradeStartTime).TotalSeconds;
        // The poll interval shrinks as the upgrade gets longer, with a floor of 0.02 s. For
        // example, totalTime 3600 gives 360/3600 = 0.1 s, and totalTime 60 gives 6 s.
        float refreshTime = Mathf.Max(0.02f, 360f / totalTime);

        // The loop ends when the skill is cleared, when its status leaves Upgrading, or when the
        // remaining time goes negative.
        while (skill != null && convertSkillItem.UpgradeStatus == SkillUpgradeStatus.Upgrading && remainTime >= 0)
        {
            TimeSpan remainTimeSpan = convertSkillItem.UpgradeEndTime - CommonUtil.UTCNow;
            remainTime = (float)remainTimeSpan.TotalSeconds;

            // Progress is the elapsed fraction clamped to 0..1. For example, total 100 s with 25 s
            // left gives (100-25)/100 = 0.75.
            timer.value = Mathf.Clamp01((totalTime - remainTime) / totalTime);

            yield return YieldInstructionCache.WaitForSeconds(refreshTime);
        }
    }

    IEnumerator OnTimerLabel()
    {
        Evdebex.Skill.SkillItem convertSkillItem = null;
        if (skill != null && skill is Evdebex.Skill.SkillItem)
        {
            convertSkillItem = skill as Evdebex.Skill.SkillItem;
        }

        if (convertSkillItem == null)
            yield break;

        double remainTime = (convertSkillItem.UpgradeEndTime - CommonUtil.UTCNow).TotalSeconds;
        // With an hour or more left, the first wait lasts until the remaining time reaches a whole
        // number of hours, and after that the label updates every second. For example, 7325 s left
        // gives a first wait of 7325 % 3600 = 125 s.
        float refreshTime = remainTime >= 3600 ? (float)(remainTime % 3600) : 1f;

        while (timerLabel != null && skill != null && convertSkillItem.UpgradeStatus == SkillUpgradeStatus.Upgrading && remainTime >= 0)
        {
            TimeSpan remainTimeSpan = convertSkillItem.UpgradeEndTime - CommonUtil.UTCNow;
            timerLabel.text = isSimpleTimerLabel ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRemainTimeString(remainTimeSpan) : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Skill_List_SkillUpgrade_RemainTime", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(remainTimeSpan));
            
            yield return YieldInstructionCache.WaitForSeconds(refreshTime);
            // After the first aligned wait, the label refreshes every second.
            refreshTime = 1;
        }
    }
}

/// <summary>
/// Plain serializable holder embedded in another component. It shows one ability row: a type sprite
/// and a description text.
/// </summary>
[Serializable]
public class UISkillOption
{
    [SerializeField]
    GameObject self = null;
    [SerializeField]
    UISprite type = null;
    [SerializeField]
    UILabel optionInfo = null;

    [SerializeField]
    GameObject upgradeMark = null;
    [SerializeField]
    GameObject upgradeIcon = null;

    /// <summary>
    /// Passed to GetSkillAbilityDesc, so SetColorCode must be called before SetOption for it to
    /// take effect.
    /// </summary>
    string colorCode = null;

    /// <summary>
    /// Returns false when no root object is wired, so callers can tell that this row does not exist
    /// in the prefab.
    /// </summary>
    public bool SetActive(bool isActive)
    {
        if (self == null)
            return false;

        self.SetActive(isActive);

        return true;
    }

    public void SetColorCode(string code)
    {
        colorCode = code;
    }

    public void SetOption(SkillItemData skill, SkillAbilityItemData ability)
    {
        RefreshInfos(skill, ability);
    }

    /// <summary>
    /// Each widget that is wired dereferences its argument, so ability must not be null when type
    /// is set, and neither skill nor ability may be null when optionInfo is set.
    /// </summary>
    private void RefreshInfos(SkillItemData skill, SkillAbilityItemData ability)
    {
        if (type != null)
        {
            type.spriteName = ability.Ability_ImgName;
        }

        if (optionInfo != null)
        {
            optionInfo.text = SkillExtension.GetSkillAbilityDesc(skill.Skill_ID, ability, colorCode);
        }
    }
}
