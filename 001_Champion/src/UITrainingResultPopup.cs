/*
 * Shows the outcome of a coach stat training: the stat name, old and new level, old and new stat
 * text, the coach's illustration and sound, and buttons to train the same stat again. OnCreate
 * reads the coach status and a pre-training stat snapshot from the intent, then builds the coach
 * art and button states, fills the stat labels, plays the coach sound and prices the next
 * training. The after-state is read live from the player's stat table, so the snapshot and the
 * live entry form the before/after pair. A successful immediate completion opens a new
 * TrainingResultPopup with a fresh snapshot.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Coach;
using Evdebex.Stat;
using Evdebex.Skill;
using Evdebex.Common;
using Evdebex.GameItem;
using Champion.UI;

public class UITrainingResultPopup : UIPopupActivity
{
    [SerializeField] private float _delayTimer = 0.25f;

    [SerializeField] private UILabelHelper _title;
    [SerializeField] private UILabelHelper _beforeLevel;
    [SerializeField] private UILabelHelper _afterLevel;
    [SerializeField] private UILabel _guideLabel;
    [SerializeField] private UILabel _beforeStat;
    [SerializeField] private UILabel _afterStat;
    [SerializeField] private UIResourceTexture _coachTexture;
    [SerializeField] private GameObject _buttonsObject;
    [SerializeField] private UITrainingSkillSlot[] _trainingSlot;

    [SerializeField]
    private PlayMakerFSM _FSM;

    [SerializeField] private GameObject _trainingListItem;

    [SerializeField] private UILabel _goldTrainingLabel;    // 골드 훈련
    [SerializeField] private UILabel _immediatlyLabel;  // 즉시 완료
    [SerializeField] private TCImageButton _goldTrainingBtn;    // 골드 훈련 버튼
    [SerializeField] private TCImageButton _immediatlyBtn;  // 즉시 완료버튼

    [SerializeField] private GameObject continueBtn;    // 계속 훈련

    [SerializeField] private GameObject coachParentObj;

    [SerializeField] private GameObject kakaoTrainingSlotUI;
    [SerializeField] private GameObject globalGuideSlotUI;
    [SerializeField] private UILabel globalGuideLabel;

    /// <summary>
    /// Snapshot of the stat before the training; its STAT_ID also keys the live lookup in
    /// currentStatItem.
    /// </summary>
    private Evdebex.Stat.StatItem prevStatItem;
    private List<KeyValuePair<bool, SkillItemData>> _results = new List<KeyValuePair<bool, SkillItemData>>();

    /// <summary>
    /// Live entry for the same stat from PCDataManager, so after a level-up it holds the new level
    /// while prevStatItem keeps the old one; null when no snapshot was passed in.
    /// </summary>
    private Evdebex.Stat.StatItem currentStatItem
    {
        get
        {
            if (null == prevStatItem)
                return null;
            
            return PCDataManager.instance.stats[prevStatItem.STAT_ID];
        }
    }
    
    private Evdebex.Coach.CoachStatus coachStatus;

    private bool isPointUp = false;

    public override void OnCreate(Intent it)
    {
        coachStatus = it["COACH_STATUS"] as Evdebex.Coach.CoachStatus;
        prevStatItem = it["TRAIN_PREV_STAT"] as Evdebex.Stat.StatItem;
        // The flag is optional in the intent; without the key the field keeps its default of
        // false.
        if (it.Contains("IS_POINT_UP"))
            isPointUp = (bool)it["IS_POINT_UP"];

        // Setup, stat labels and sound run first; the pricing and speech-bubble part after the
        // guard is skipped when the coach status or live stat is missing.
        InitUISetting();
        InitStatSetting();
        SoundPlay();

        if (null == coachStatus || null == currentStatItem) return;
        int goldPrice = CommonLogicFunc.GetStatWorkPrice(currentStatItem);
        // The training time comes as seconds and is truncated to int; TimeSpan normalizes it, e.g.
        // 3700 seconds becomes 1 hour, 1 minute and 40 seconds.
        System.TimeSpan remainTime = new System.TimeSpan(0, 0, (int)CommonLogicFunc.GetStatWorkTime(coachStatus.Coach_ID, currentStatItem));

        // The gold button shows the remaining time above the gold price; the immediate button
        // shows a guide string above the instant price, derived from the same gold price and the
        // duration in seconds.
        _goldTrainingLabel.text = string.Format("{0}\n{1}", StringTableExtension.GetDoubleRemainTimeString(StringTable.Instance, remainTime), goldPrice);
        _immediatlyLabel.text = string.Format("{0}\n{1}", StringTable.Instance.GetItem("Scene_Coach_Button_CompleteRightNow_Guide"), (int)CommonLogicFunc.GetImmediatlyPriceWithGoldPrice(goldPrice, remainTime.TotalSeconds));


        // This popup shows the global guide slot and hides the other slot.
        globalGuideSlotUI.SetActive(true);
        kakaoTrainingSlotUI.SetActive(false);

        // Unity's integer Random.Range excludes its upper bound, so the key suffix is 1 or 2, e.g.
        // coach 5 can give Scene_Coach_SpeechBubble_5_POPUP_STAT_WORK_RESULT_2, wrapped in the
        // base text color format.
        globalGuideLabel.text = StringTable.Instance.Format("Scene_Coach_SpeechBubble_BaseTextColor"
            , StringTable.Instance.GetItem(string.Format("Scene_Coach_SpeechBubble_{0}_POPUP_STAT_WORK_RESULT_{1}", coachStatus.Coach_ID, UnityEngine.Random.Range(1, 3))));
    }

    private void InitUISetting()
    {
        // Without the coach status or either stat entry nothing here runs, leaving coach art and
        // buttons as set in the prefab.
        if (null == coachStatus || null == prevStatItem || null == currentStatItem) return;
        GameObject illust = MonoSingleton<TrainingManager>.instance.GetCoach2DAnimationIllust(coachStatus.Coach_ID);

        GameObject addObj = null;
        // An animated illustration, when the coach has one, is instantiated under coachParentObj
        // and has its depths adjusted.
        if (illust != null)
        {
            addObj = NGUITools.AddChild(coachParentObj, illust);
            Mesh2DAnimation animation = addObj.GetComponent<Mesh2DAnimation>();
            if (animation != null)
                addObj.GetComponent<Mesh2DAnimation>().ChangeAllDepthByRemainder(80);
        }
        // The static coach texture is shown only as a fallback when no animated illustration was
        // added.
        _coachTexture.cachedGameObject.SetActive(null == addObj);

        //코치 일러스트 - 2D 에니메이션과 동일한 대기모션 할당에 일러스트가 필요함.
        if (addObj != null)
        {
            // The added illustration is turned 180 degrees about Y, scaled up, and has its mouth
            // part switched off.
            addObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            addObj.transform.localScale = new Vector3(8f, 8f, 1f);
            Mesh2DAnimation animation = addObj.GetComponent<Mesh2DAnimation>();
            if (animation != null)
            {
                animation.SetActiveMouth(false);
            }
        }
        else
        {
            if (_coachTexture != null)
                _coachTexture.mainTexture = MonoSingleton<TrainingManager>.instance.GetCoachIllust(coachStatus.Coach_ID);
        }

        // At max level both training buttons are hidden outright.
        if (null != currentStatItem && currentStatItem.IsMaxLevel())
        {
            _goldTrainingBtn.gameObject.SetActive(false);
            _immediatlyBtn.gameObject.SetActive(false);
        }
        
        // After a limit break the buttons stay visible but disabled, and OnDisableBtnClick
        // explains the limit; the click handlers repeat both checks before acting.
        bool enableTraining = !currentStatItem.IsStatLimitBreak();
        _goldTrainingBtn.isEnabled = _immediatlyBtn.isEnabled = enableTraining;
    }

    /// <summary>
    /// Fills the title, guide and before/after labels, skipping any label not assigned; before
    /// values come from the snapshot, after values from the live stat.
    /// </summary>
    private void InitStatSetting()
    {
        string statName = StringTableExtension.GetStatName(StringTable.Instance, currentStatItem.STAT_ID);

        if (null != _title)
        {
            _title.DoRefresh(new object[] { statName });
        }

        if (null != _guideLabel)
        {
            _guideLabel.text = GetStatGuideString();
        }

        if (null != _beforeLevel)
        {
            _beforeLevel.DoRefresh(new object[] { prevStatItem.STAT_LEVEL });
        }

        if (null != _afterLevel)
        {
            _afterLevel.DoRefresh(new object[] { currentStatItem.STAT_LEVEL });
        }

        if (null != _beforeStat)
        {
            _beforeStat.text = GetStatGrowthGuide(prevStatItem, false);
        }

        if (null != _afterStat)
        {
            _afterStat.text = GetStatGrowthGuide(currentStatItem, true);
        }
    }

    public void SoundPlay()
    {
        // Without a coach status there is no coach whose sound to play.
        if (null == coachStatus) return;
        Coach coach = MonoSingleton<TrainingManager>.instance.GetCoach(coachStatus.Coach_ID);
        // Returns quietly when TrainingManager knows no coach with that id.
        if (null == coach) return;

        if (MonoSingleton<TrainingManager>.available)
        {
            MonoSingleton<TrainingManager>.instance.SoundPlay(coach.ResultSound);
        }
    }

    /// <summary>
    /// Makes sure the button group is visible once creation completes, turning it on if it was
    /// inactive.
    /// </summary>
    public override void OnCreateCompleted()
    {
        base.OnCreateCompleted();
        if (null != _buttonsObject)
        {
            if (!_buttonsObject.activeSelf)
            {
                _buttonsObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Closes this popup, prices instant completion from the gold price and training time, and lets
    /// CheckMoney decide whether the player can pay before completion is requested.
    /// </summary>
    public void OnImmediatlyClick()
    {
        if (null == currentStatItem || currentStatItem.IsMaxLevel() || currentStatItem.IsStatLimitBreak()) return;
        UIPopupManager.instance.ClosePopup();

        if (null == coachStatus) return;
        int goldPrice = CommonLogicFunc.GetStatWorkPrice(currentStatItem);
        System.TimeSpan remainTime = new System.TimeSpan(0, 0, (int)CommonLogicFunc.GetStatWorkTime(coachStatus.Coach_ID, currentStatItem));
        if (UIPopupShortcut.CheckMoney((int)CommonLogicFunc.GetImmediatlyPriceWithGoldPrice(goldPrice, remainTime.TotalSeconds), true, true))
        {
            OnImmediatelyComplete();
        }
    }

    void OnImmediatelyComplete()
    {
        UIPopupManager.instance.ClosePopup();

        // The live stat is captured before the purchase so that, on success, the new popup shows
        // it as the before-state against the updated live entry; that intent carries no
        // IS_POINT_UP, so the new popup sees false.
        StatItem prevItem = currentStatItem;
        MonoSingleton<TrainingManager>.instance.WorkPurchaseStat(coachStatus.Coach_ID, currentStatItem.STAT_ID, delegate (TelteRex.MaldivesResult result, int coach_id)
        {
            if (result.isSuccess)
            {
                Intent intent = new Intent();
                intent.AddIntentData("COACH_STATUS", MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach_id));
                intent.AddIntentData("TRAIN_PREV_STAT", prevItem);
                UIPopupUtil.ShowPopup("TrainingResultPopup", intent);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result, null);
            }
        });
    }

    /// <summary>
    /// Closes the popup, registers the gold price with the currency exchange together with this
    /// same handler, and if CheckMoney passes starts a regular coach stat work for this stat; only
    /// a failed start is reported here.
    /// </summary>
    public void OnGoldTrainingClick()
    {
        if (null == currentStatItem || currentStatItem.IsMaxLevel() || currentStatItem.IsStatLimitBreak()) return;
        UIPopupManager.instance.ClosePopup();

        if (null == coachStatus) return;
        int goldPrice = CommonLogicFunc.GetStatWorkPrice(currentStatItem);
        MonoSingleton<GameItemManager>.instance.SetCurrencyExchange(goldPrice, OnGoldTrainingClick);
        if (UIPopupShortcut.CheckMoney(goldPrice))
        {
            MonoSingleton<TrainingManager>.instance.WorkStart(coachStatus.Coach_ID,
                TrainingManager.eWorkType.COACH_STAT_WORK,
                (int)currentStatItem.STAT_ID,
                false,
                delegate(TelteRex.MaldivesResult result, int coach_id)
                {
                    if (!result.isSuccess)
                    {
                        UIPopupShortcut.CreateServerRequestFailed(result, null);
                    }
                });
        }
    }

    private void SortSkillList(List<SkillItemData> skillList)
    {
        List<KeyValuePair<int, SkillItemData>> tmpSkillList = new List<KeyValuePair<int, SkillItemData>>();
        tmpSkillList.Sort((a, b) => a.Key.CompareTo(b.Key));

        for (int i = 0; i < tmpSkillList.Count; ++i)
            skillList[i] = tmpSkillList[i].Value;
    }

    /// <summary>
    /// Closing this popup triggers an attempt to show pending achievement toasts.
    /// </summary>
    public override void OnClose()
    {
        UIPopupShortcut.TryAchievementToastPopup();
    }

    public void OnContinueTraining()
    {
        UIPopupManager.instance.ClosePopup();
    }

    public void OnTooltipRelease()
    {
        UISkillTooltip.OnTooltipEnd();
    }

    public void OnDisableBtnClick()
    {
        // Acts only after a limit break, showing the player's level and the limit-break level in a
        // common popup.
        if (null != currentStatItem && currentStatItem.IsStatLimitBreak())
        {
            string title = StringTable.Instance.GetItem("Scene_Coach_Limit_Guide_Title");
            string descr = StringTable.Instance.Format("Scene_Coach_Limit_Guide_Desc", PCDataManager.instance.level, CommonLogicFunc.GetStatLimitBreakLevel(currentStatItem));
            UIPopupUtil.ShowCommonPopup(title, descr);
        }
    }

    private void ShowTooltip(GameObject obj, int skill_ID)
    {
        UISkillTooltip.OnTooltipStart(obj, skill_ID);
    }
    
	/// <summary>
    /// Stat 또는 ExpressWay 증가 가이드 문구를 반환
    /// </summary>
    private string GetStatGrowthGuide(StatItem statItem, bool isLevelup)
    {
        if (null == statItem)
            return string.Empty;

        // The before-state uses the express-way name, the after-state the growth guide name; both
        // come from the stat value at the given level, cast to int, in the same base color format.
        int statValue = (int)CommonLogicFunc.GetStatLevelToValue(statItem.STAT_ID, statItem.STAT_LEVEL, 0);
        if (isLevelup)
            return StringTable.Instance.Format("Scene_Coach_StatsTap_Stats_StatsValue_BaseColor", StringTableExtension.GetStatGrowthGuideName(StringTable.Instance, statItem.STAT_ID, statValue));

        return StringTable.Instance.Format("Scene_Coach_StatsTap_Stats_StatsValue_BaseColor", StringTableExtension.GetStatExpressWayName(StringTable.Instance, statItem.STAT_ID, statValue));
    }

    private string GetStatString(StatType statType)
    {
        return string.Format("{0}_STATS_LEVEL", statType.ToString());
    }

	/// <summary>
    /// Stat 키워드 변화 문구를 반환
    /// </summary>
    private string GetStatGuideString()
    {
        if (null == currentStatItem) return string.Empty;

        string guideString = string.Empty;
        bool isStatLimitBreak = currentStatItem.IsStatLimitBreak();

        // Limit break is checked first, so a stat both limited and at max level gets the limit
        // text; max level gets the final text, anything else the regular text, both naming the
        // stat.
        if (isStatLimitBreak)
        {
            guideString = StringTable.Instance.Format("Popup_TrainingResult_LimitSubDesc", CommonLogicFunc.GetStatLimitBreakLevel(currentStatItem));
        }
        else if (currentStatItem.IsMaxLevel())
        {
            guideString = StringTable.Instance.Format("Popup_TrainingResult_FinalSubDesc", StringTableExtension.GetStatName(StringTable.Instance, currentStatItem.STAT_ID));
        }
        else
        {
            guideString = StringTable.Instance.Format("Popup_TrainingResult_SubDesc", StringTableExtension.GetStatName(StringTable.Instance, currentStatItem.STAT_ID));
        }

        return guideString;
    }
}
