/*
 * Drives one training-tab page for a single coach. When the coach has no status it shows an employ
 * panel; otherwise it shows the rest, training or reward button that matches the coach's task
 * state. OnEnterPanel takes the coach and parent tab panel from the parcel, rebuilds the button
 * map and calls Refresh. Refresh fills the pooled stat list, but only while the coach is free, and
 * then updates the labels for the current state. While training runs, two coroutines poll once a
 * second: one for the progress bar and time label, one for the instant-complete star price.
 * Employ, cancel, instant completion and reward release go through TrainingManager callbacks that
 * refresh the page on success, and isRefreshBlock suppresses Refresh between an instant completion
 * and its release.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Evdebex.Coach;

using Evdebex.Common;
using Evdebex.StringTable;
using Evdebex.Stat;

using TelteRex;

using UnityEngine;
using Evdebex.Xml;

public class UITrainCoachPanel : UITabActivity
{
    [SerializeField]
    private UICoachSystem _coachSystem;

    [SerializeField]
    private Transform _btnRest;
    [SerializeField]
    private Transform _btnTraining;
    [SerializeField]
    private Transform _btnComplete;
    [SerializeField]
    private UIPriceButton _priceButton;

    [SerializeField]
    private UIPriceButton _pointPriceButton;

    [SerializeField]
    private GameObject _employCoachObj;
    [SerializeField]
    private UILabel _coachTitle;
    [SerializeField]
    private UILabel _categoryText;
    [SerializeField]
    private UILabel _guideTip;
    [SerializeField]
    private UIPriceButton _employPriceButton;
    [SerializeField]
    private UILabel _missionText;

    [SerializeField]
    private UITable _scrollViewTable;

    [SerializeField]
    private UISlider _trainingProgress;
    [SerializeField]
    private UILabel _trainingProgressLabel;
    [SerializeField]
    private UILabel _workOnStatLabel;
    [SerializeField]
    private UILabel _workOnStatTypeLabel;
    [SerializeField]
    private UILabel _workOnTimeLabel;
    [SerializeField]
    private UILabel _workOnCompletedStatLabel;
    [SerializeField]
    private UILabel _workOnCompletedDescLabel;
    [SerializeField]
    private UITable _priceTable;

    /// <summary>
    /// The coach this page shows, taken from the parcel's COACH_DATA entry; Refresh does nothing
    /// useful while it is null.
    /// </summary>
    private Coach coach;
    private UITrainingPanel parentTabPanel;
    /// <summary>
    /// Maps each task state to the button shown for it; OnRemoteRefresh activates only the entry
    /// whose key equals the current TaskState and hides the others.
    /// </summary>
    private Dictionary<eTaskType, Transform> btnTable = new Dictionary<eTaskType, Transform>();
    /// <summary>
    /// Handle of the running price-polling coroutine; while it is non-null, OnRefreshPriceState
    /// does not start a second one.
    /// </summary>
    private Coroutine checkImmediatlyPrice = null;
    /// <summary>
    /// Last star price written to the instant-complete button; the polling coroutine rewrites the
    /// button only when a newly computed price differs from it.
    /// </summary>
    private long cachedImmediatlyPrice = 0;

    [SerializeField]
    private GameObject _countryObject;
    [SerializeField]
    private GameObject _globalObject;

    public bool isRequestServer { get; set; }

    /// <summary>
    /// Pool of stat list items under the scroll table; it only grows, and items beyond the coach's
    /// stat count are hidden rather than destroyed.
    /// </summary>
    private List<UIStatTrainingListItem> cachedStatList = new List<UIStatTrainingListItem>();

    /// <summary>
    /// Set while an instant completion waits for its server callbacks; Refresh returns immediately
    /// while it is true.
    /// </summary>
    private bool isRefreshBlock = false;

    /// <summary>
    /// Parcel entries are read only if present, so entering without them keeps the coach and parent
    /// panel from the previous entry.
    /// </summary>
    public override void OnEnterPanel()
    {
        if (this.Parcel != null)
        {
            if (this.Parcel.Contains("COACH_DATA"))
            {
                this.coach = Parcel["COACH_DATA"] as Coach;
            }
            if (this.Parcel.Contains("PARENT_TAB_PANEL"))
            {
                this.parentTabPanel = Parcel["PARENT_TAB_PANEL"] as UITrainingPanel;
            }
        }

        RefreshCoach(coach);

        if (_priceTable != null)
        {
            _priceTable.Reposition();
        }

        _countryObject.SetActive(false);
        _globalObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the state-to-button map and clears the price-polling handle and cached price, so
    /// the next working-state refresh starts a fresh poll, then runs a full Refresh.
    /// </summary>
    private void RefreshCoach( Coach coach )
    {
        btnTable.Clear();
        btnTable.Add(eTaskType.FREE, _btnRest);
        btnTable.Add(eTaskType.WORKING, _btnTraining);
        btnTable.Add(eTaskType.WORKDONE, _btnComplete);
        checkImmediatlyPrice = null;
        cachedImmediatlyPrice = 0;
        Refresh();
    }

    /// <summary>
    /// Looked up from TrainingManager on every access rather than cached, so two reads inside one
    /// method or callback can see different statuses; null is treated throughout as the coach not
    /// being employed.
    /// </summary>
    private CoachStatus status
    {
        get
        {
            return MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach.Coach_ID);
        }
    }

    /// <summary>
    /// Create the stat list item and set the stat value
    /// </summary>
    private void OnRefreshStatListItem()
    {
        // The list is built only for an employed coach that is free; in any other state the
        // existing items are left untouched here.
        if( (this.coach == null) ||
           (this.btnTable == null) ||
            (this.status == null) ||
            (this.status.TaskState != eTaskType.FREE)
           )
        {
            return;
        }

        if ( this.status.TaskState == eTaskType.FREE )
        {
            this.btnTable[eTaskType.FREE].gameObject.SetActive(true);
        }

        List<TrainableStat> FIListStat = this.coach.TrainableStats;

        // Only missing items are created: with 3 trainable stats and 2 pooled items, diff is 1;
        // with 2 stats and 3 pooled items, diff is 0 and the third item is hidden below.
        int diff = Mathf.Max(FIListStat.Count - this.cachedStatList.Count, 0);

        const string listItemName = "TrainingListItem";
        for (int i = 0; i < diff; ++i)
        {
            var item = GameObjectUtils.AttatchObject<UIStatTrainingListItem>(_scrollViewTable.transform,
                MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, listItemName));
            // A failed attach is skipped and leaves the pool short, so the stats beyond the pool
            // are not shown until a later refresh creates their items.
            if (item == null)
            {
                continue;
            }
            this.cachedStatList.Add(item);
        }

        Intent itemData;
        for (int i = 0; i < this.cachedStatList.Count; ++i)
        {
            if (i >= FIListStat.Count)
            {
                this.cachedStatList[i].gameObject.SetActive(false);
            }
            else
            {
            this.cachedStatList[i].gameObject.SetActive(true);
                // Each visible item gets a fresh Intent holding its stat, the current status and
                // this panel, and OnCreate runs again on every refresh.
                itemData = new Intent();

                itemData["TRAINABLE_STAT"] = FIListStat[i];
                itemData["COACH_STATUS"] = this.status;
                itemData["TRAIN_COACH_PANEL"] = this;

                this.cachedStatList[i].OnCreate(itemData);
            }
        }

        this._scrollViewTable.Reposition();
    }

    /// <summary>
    /// When the tab menu selected, this method is called.
    /// state of coach refreshing and button state refreshing will be done.
    /// </summary>
    [MaldivesService(eMaldivesService.OnRefresh)]
    public void Refresh()
    {
        // While an instant completion is pending, the whole refresh is skipped, both the stat list
        // and the button states.
        if( isRefreshBlock)
        {
            return;
        }

        OnRefreshStatListItem();
        OnRemoteRefresh();
    }

    /// <summary>
    /// Update UI based on coach status.
    /// states : free
    ///          working
    ///          completed.
    /// </summary>
    public void OnRemoteRefresh()
    {
        if(this.coach == null)
        {
            return;
        }

        // The coach display is refreshed before the status check, so it updates in both the employ
        // view and the employed view.
        _coachSystem.RefeshCoach(this.coach);

        // A null status means the coach is not employed: the employ object is shown, and
        // OnEmployPanel hides the stat list and every state button.
        _employCoachObj.SetActive(status == null);

        if (status == null)
        {
            OnEmployPanel();
            return;
        }

        if(this.btnTable == null)
        {
            return;
        }
        //free state : Rest
        //working state : Train
        //work done state : Reward
        foreach (var button in this.btnTable)
        {
            button.Value.gameObject.SetActive(button.Key == status.TaskState);
        }

        // In the finished state, the title names the category of the trained stat, taken from
        // TaskValue cast to StatType.
        if (status.TaskState == eTaskType.WORKDONE)
        {
            _workOnCompletedStatLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Popup_TrainingResult_CompleteTitle",
                StringTableExtension.GetStatCategory(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, (StatType)status.TaskValue));

            _workOnCompletedDescLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Popup_TrainingResult_CompleteDesc");
        }

        // In the working state the price button and stat labels are filled and the timer coroutine
        // is started by name, so StopCoroutine with the same name ends it when a later refresh
        // sees another state.
        if (status.TaskState == eTaskType.WORKING)
        {
            OnRefreshPriceState();

            _workOnStatLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Scene_Coach_SpeechGuide_StatsInTraining");

            _workOnStatTypeLabel.text = StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance,
                (StatType)status.TaskValue);

            StartCoroutine("OnUpdateWorkOnTraining");
        }
        else
        {
            StopCoroutine("OnUpdateWorkOnTraining");
        }
    }

    private void OnRefreshPriceState()
    {
        var priceTitle = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Scene_Coach_Button_CompleteRightNow_Guide");
        // The instant-complete price is derived from the seconds remaining, so it is computed here
        // and then again once a second by OnCheckImmediatlyPrice.
        var currentPrice = CommonLogicFunc.GetImmediatlyPrice(status.GetRemainTime().TotalSeconds);

        var info = MonoSingleton<PCDataManager>.instance.stats[(StatType)status.TaskValue];

        _priceButton.SetPrice(currentPrice, eMoneyType.Star, string.Format("{0}\n{1}", priceTitle, currentPrice.ToString(StringTableExtension.NumberFormat)));

        // Polling starts only when no handle is held, and the cached price is set to the value
        // just shown, so later polls rewrite the button only when the price changes.
        if (checkImmediatlyPrice == null)
        {
            checkImmediatlyPrice = StartCoroutine("OnCheckImmediatlyPrice");

            cachedImmediatlyPrice = currentPrice;
        }
    }

    private IEnumerator OnUpdateWorkOnTraining()
    {
        if (status == null ) yield break;
        // totalTime is the full training length, measured once when the coroutine starts; fixTime
        // starts at 0.1 second and is added to elapsed time in UpdateTrainingTimer.
        var totalTime = (float)(status.useEndTime - status.useStartTime).TotalSeconds;
        var fixTime = 0.1f;
        var delay = new WaitForSeconds(1f);
        // The loop ends on its own once the status is gone or leaves the working state, redrawing
        // once a second until then.
        while (status != null && status.TaskState == eTaskType.WORKING)
        {
            // When the remaining time exceeds the full length, fixTime becomes the excess so
            // progress computes to zero: a total of 600 and remaining 605 give fixTime 5 and (600
            // - 605 + 5) / 600 = 0. It then waits one frame before drawing.
            if (status.GetRemainTime().TotalSeconds > totalTime) //보정. 서버 타임과는 다를때 fixtime 만큼 추가증가.
            {
                fixTime = (float)status.GetRemainTime().TotalSeconds - totalTime;
                yield return null;
            }
            UpdateTrainingTimer(totalTime, fixTime);
            yield return delay;
        }
    }

    private void UpdateTrainingTimer(float totalTime, float fixTime)
    {
        if (this._workOnTimeLabel != null)
        {
            _workOnTimeLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Popup_SelectTrainingStats_Button_Training_2WayTimeGuide",
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(status.GetRemainTime()));
        }

        if (this._trainingProgress != null)
        {
            // Progress is elapsed time plus fixTime over the full length, clamped to 0..1: total
            // 3600, remaining 900 and fixTime 0.1 give (3600 - 900 + 0.1) / 3600, about 0.75.
            this._trainingProgress.value = Mathf.Clamp01((float)((totalTime - status.GetRemainTime().TotalSeconds + fixTime) / totalTime));
        }

        if (this._trainingProgressLabel != null)
        {
            // The percentage is derived from the clamped slider value, so with the numbers above
            // it shows about 75%.
            this._trainingProgressLabel.text = string.Format("{0}%", ((double)(_trainingProgress.value * 100)).Integer());
        }
    }


    private void OnEmployPanel()
    {
        _coachTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Coach_Category_Title", 
            coach.GetTitleString());
        _categoryText.text = MonoSingleton<TrainingManager>.instance.getTrainingCategoryString(coach);

        bool achive = MonoSingleton<AchievementManager>.instance.IsRewarded(coach.AchievementID);

        // Once the coach's achievement is rewarded, employing costs gold; before that it costs
        // stars at the cash price, and the button title switches to the scout-right-now text.
        long price = achive ? CommonLogicFunc.CalEmployPriceByGold(coach.Coach_ID) : CommonLogicFunc.CalEmployPriceByCash(coach.Coach_ID);
        string priceTitle = achive ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            "Popup_CoachScoutGuide_Button_Scout_ScoutGuide") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            "Popup_CoachScoutGuide_Button_ScoutRightNow_ScoutRightNowGuide");


        var priceType = achive ? eMoneyType.Gold : eMoneyType.Star;


        _employPriceButton.SetPrice((int)price, priceType, priceTitle);

        var achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(coach.AchievementID);

        var achiveCondition = MonoSingleton<AchievementManager>.instance.IsRewarded(coach.AchievementID);
        // achiveCondition is the same rewarded check as achive. The first mission line formats the
        // achievement description into a locked or unlocked template, and the second shows either
        // the completed text or the current count over the required count.
        var missionDesc = achiveCondition ?
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            "Popup_CoachScoutGuide_MissionGuide_Desc_UnLocked_Color") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            "Popup_CoachScoutGuide_MissionGuide_Desc_Locked_Color");
        _missionText.text = string.Format("{0}\n{1}", string.Format(missionDesc, achievement.desc),
            achiveCondition ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            "Popup_CoachScoutGuide_MissionConditionGuide_AchievementCompleted") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Scene_Coach_Condition_Title_AchievementRate", achievement.currentCount, achievement.completeCount));

        // The employ view hides every pooled stat item and every state button, since neither
        // applies before the coach is employed.
        if (cachedStatList.Count > 0)
        {
            for (int i = 0; i < cachedStatList.Count; ++i)
            {
                cachedStatList[i].gameObject.SetActive(false);
            }
        }
        if( btnTable != null)
        {
            if (btnTable.Count > 0)
            {
                foreach (var button in this.btnTable)
                {
                    button.Value.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Polls once a second while training runs; the button is rewritten only when the computed
    /// price changes, and that price is cast to int for SetPrice.
    /// </summary>
    private IEnumerator OnCheckImmediatlyPrice()
    {
        var delay = new WaitForSeconds(1f);
        while (status != null && status.TaskState == eTaskType.WORKING)
        {
            var priceTitle = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Scene_Coach_Button_CompleteRightNow_Guide");
            long currentPrice = CommonLogicFunc.GetImmediatlyPrice(status.GetRemainTime().TotalSeconds);

            if (cachedImmediatlyPrice != currentPrice)
            {
                _priceButton.SetPrice((int)currentPrice, eMoneyType.Star, string.Format("{0}\n{1}", priceTitle, currentPrice.ToString(StringTableExtension.NumberFormat)));

                cachedImmediatlyPrice = currentPrice;
            }
            yield return delay;
        }
    }

    public override void OnLeavePanel()
    {
        OnResetImmediatlyPrice();
    }

    public override void OnClose()
    {
        OnResetImmediatlyPrice();
    }

    /// <summary>
    /// Acts only when a poll is running: it stops the poll by name, clears the handle so
    /// OnRefreshPriceState can start a new one, and sets the cached price to long.MaxValue so it
    /// matches no computed price.
    /// </summary>
    private void OnResetImmediatlyPrice()
    {
        if (checkImmediatlyPrice != null)
        {
            StopCoroutine("OnCheckImmediatlyPrice");
            checkImmediatlyPrice = null;
            cachedImmediatlyPrice = long.MaxValue;
        }
    }

    /// <summary>
    /// Finish the training.
    /// </summary>
    public void OnReleaseTraining( eWorkDoneType doneType )
    {
        // Only a finished task can be released; in any other state the call does nothing.
        if (this.status.TaskState == eTaskType.WORKDONE)
        {
            StatItem stat = MonoSingleton<PCDataManager>.instance.stats[(StatType)status.TaskValue];

            // The stat's experience, id and level are copied before the release, so the result
            // popup can compare them with the stat after training.
            StatItem prevItem = new StatItem()
            {
                STAT_EXP = stat.STAT_EXP,
                STAT_ID = stat.STAT_ID,
                STAT_LEVEL = stat.STAT_LEVEL
            };

            MonoSingleton<TrainingManager>.instance.WorkRelease(coach.Coach_ID, doneType, (result, coach_id) =>
            {
                // The refresh block is lifted whether or not the release succeeded.
                isRefreshBlock = false;
                if (result.isSuccess)
                {
                    if( parentTabPanel != null)
                    {
                        parentTabPanel.StopCoachSound();
                    }

                    // On success the result popup receives the status looked up again by the
                    // returned id, together with the pre-release stat copy, and the stat list is
                    // rebuilt afterwards.
                    Intent intent = new Intent();

                    intent["COACH_STATUS"] = MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach_id);
                    intent["TRAIN_PREV_STAT"] = prevItem;

                    UIPopupUtil.ShowPopup("TrainingResultPopup", intent, true);

                    OnRefreshStatListItem();
                }
            });
        }
    }

    public void OnCancelTraining()
    {
        // Reuses the instant-complete popup in cancel mode with zero time and zero gold;
        // confirming it calls OnTrainingCancel.
        Intent intent = new Intent();

        intent["IS_CANCEL"] = true;
        intent["COACH_STATUS"] = this.status;
        intent["WORK_TIME"] = 0;
        intent["PRICE_GOLD"] = 0;
        intent["ON_OK"] = (UIPopupActivity.OnClickAction)OnTrainingCancel;

        UIPopupUtil.ShowPopup("TrainingInstantCompletePopup", intent, true);
    }

    private void OnTrainingCancel()
    {
        // The state is checked again when the popup is confirmed, because the status is read live
        // and may no longer be working.
        if (status.TaskState != eTaskType.WORKING)
            return;

        MonoSingleton<TrainingManager>.instance.WorkCancel(coach.Coach_ID, (result, coach_id) =>
        {
            if (result.isSuccess)
            {
                OnResetImmediatlyPrice();
                Refresh();
            }
        });
    }

    private void OnTrainingComplete()
    {
        if (status.TaskState != eTaskType.WORKING)
            return;

        // The star cost comes from the seconds remaining at the moment of the click.
        var price = CommonLogicFunc.GetImmediatlyPrice(status.GetRemainTime().TotalSeconds);

        ResourceShortage.CheckHardCurrency(price, () =>
        {
            // The block stays until the WorkRelease callback, or is lifted in WorkDone's callback
            // when no release follows. If WorkDone's callback never fires, refreshes stay blocked.
            isRefreshBlock = true;
            // WorkDone is sent with eWorkDoneType.STAR, and its callback chains straight into
            // OnReleaseTraining, so the reward popup follows without another click.
            MonoSingleton<TrainingManager>.instance.WorkDone( coach.Coach_ID, true, eWorkDoneType.STAR, (result, coach_ID) =>
            {
                if (status == null || status.TaskState != eTaskType.WORKDONE)
                {
                    isRefreshBlock = false;
                }
                OnReleaseTraining( eWorkDoneType.STAR );
            });
        });

        // Price polling stops as soon as CheckHardCurrency returns, whether or not its callback
        // has run.
        OnResetImmediatlyPrice();
    }

    public void OnImmediatelyComplete()
    {
        OnTrainingComplete();
    }

    public void OnEmploy()
    {
        // The price rule matches OnEmployPanel: gold once the achievement is rewarded, stars at
        // the cash price before that.
        bool achive = MonoSingleton<AchievementManager>.instance.IsRewarded(coach.AchievementID);

        long price = achive ? CommonLogicFunc.CalEmployPriceByGold(coach.Coach_ID) : CommonLogicFunc.CalEmployPriceByCash(coach.Coach_ID);

        // The currency exchange is registered with this same method as its action before the money
        // check; CheckMoney's second argument is true for the star price, and a failed check ends
        // the call here.
        MonoSingleton<GameItemManager>.instance.SetCurrencyExchange((int)price, OnEmploy);
        if (!UIPopupShortcut.CheckMoney(price, !achive))
        {
            return;
        }

        Intent itemData;
        bool isStatAvailable = true;

        // isStatAvailable drops to false if any of the coach's trainable stats is already
        // recruited, and only a true value shows StatAvailablePopup after employing.
        foreach (var date in coach.TrainableStats)
        {
            if (MonoSingleton<TrainingManager>.instance.IsRecruited(date.Stats_ID))
            {
                isStatAvailable = false;
            }
        }

        // Both employ paths share this callback, which closes the top popup first and then, on
        // success, runs the achievement hooks and refreshes.
        TrainingManager.OnWorkActionResult employResult = new TrainingManager.OnWorkActionResult((result, coach_id) =>
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            if( result.isSuccess )
            {
                if (isStatAvailable)
                {
                    itemData = new Intent();
                    itemData["COACH_DATA"] = coach;
                    
                    UIPopupUtil.ShowPopup("StatAvailablePopup", itemData, true);
                }

                AchievementManager.OnEmployCoach();
                AchievementManager.OnAlways();

                Refresh();
            }
        });

        // Gold employment is sent directly; the star path first shows a confirmation popup whose
        // OK sends EmployCoachByCash.
        if (achive)
        {
            MonoSingleton<TrainingManager>.instance.EmployCoach(coach.Coach_ID, employResult);
        }
        else
        {
            UIPopupActivity.OnClickAction DELEGATE_CASH_REAFFIRM_COACHSPECIAL = () =>
            {
                MonoSingleton<TrainingManager>.instance.EmployCoachByCash(coach.Coach_ID, employResult);
            };

            itemData = new Intent();

            itemData.AddIntentData("ReaffirmedType", eReaffirmedType.CoachScoutNow);
            itemData.AddIntentData("ResourceType", eResourceType.Diamond);
            itemData.AddIntentData("COST", (int)price);
            itemData.AddIntentData("ON_OK", DELEGATE_CASH_REAFFIRM_COACHSPECIAL);

            UIPopupUtil.ShowPopup("CommonReaffirmedPopup", itemData, true);
        }
    }
}
