/*
 * Drives one row of a coach's stat training list. OnCreate reads the trainable stat, coach status
 * and owning panel from the intent and works out the work time. It then draws the row as either a
 * mastered stat or an in-progress stat with gold and star purchase buttons. The gold button starts
 * a timed work request, and the star button buys instant completion. Both gate on money checks and
 * on the panel's isRequestServer flag, and refresh the shared panel when the server answers.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Common;
using Evdebex.Stat;
using Evdebex.Xml;
using Evdebex.Coach;
using Evdebex.StringTable;
using System;

public class UIStatTrainingListItem : MonoBehaviour
{
    #region Inspector Property

    [SerializeField]
    private TCImageButton _goldButton;

    [SerializeField]
    private TCImageButton _starButton;

    [SerializeField]
    private TCImageButton _pointButton;

    [SerializeField]
    private UIScoringNaturalNumber scoring;

    [SerializeField]
    private UILabel _statName;

    [SerializeField]
    private UILabel _statValue;

    [SerializeField]
    private UILabel _statLevel;

    [SerializeField]
    private GameObject _progressObject;

    [SerializeField]
    private GameObject _masterObject;

    [SerializeField]
    private UILabelHelper _masterLabel;

    #endregion

    #region Private Property

    /// <summary>
    /// Must be assigned before statItem is read, because statItem looks up the stat by its
    /// Stats_ID.
    /// </summary>
    private TrainableStat _trainable;
    private CoachStatus _status;
    private int _workTime;
    private UITrainCoachPanel _trainCoachPanel;
    private bool _isMaxLevel;

    /// <summary>
    /// Looked up from PCDataManager on every access rather than cached, so each read reflects the
    /// current player stat data.
    /// </summary>
    private StatItem statItem
    {
        get { return MonoSingleton<PCDataManager>.instance.stats[_trainable.Stats_ID]; }
    }
    #endregion

    #region Internal method

    private bool IsCanStatTraining()
    {
        // Training is refused when the stat entry is missing or the stat is held at its limit
        // break.
        if (statItem == null || statItem.IsStatLimitBreak())
            return false;
   
        return true;
    }
    #endregion

    #region UIActivity Implements

    public void OnCreate(Intent it)
    {
        _trainable      = (TrainableStat)it["TRAINABLE_STAT"];
        _status         = (CoachStatus)it["COACH_STATUS"];
        // Work time is in seconds. SetProgressUI turns it into a TimeSpan, and it feeds the star
        // price calculation.
        _workTime       = (int)CommonLogicFunc.GetStatWorkTime(_trainable.Coach_ID, statItem);
        _trainCoachPanel = (UITrainCoachPanel)it["TRAIN_COACH_PANEL"];

        // Captured once here. OnRefreshUI and the scoring and level helpers choose their branch
        // from this flag.
        _isMaxLevel     = statItem.IsMaxLevel();

        // The object name carries the stat id. OnTraining sends this name to the tutorial manager
        // as its event.
        name = string.Format("TrainingListItme_{0}", _trainable.Stats_ID.ToString());
        OnRefreshUI();
    }

    private void OnRefreshUI()
    {
        SetStat();
        SetScoring();
        
        if (_isMaxLevel)
        {
            SetMasterUI();
        }
        else
        {
            SetProgressUI();
        }
    }
    #endregion

    #region Private Method

    private void SetStat()
    {
        int maxLevel    = CommonLogicFunc.GetMaxStatLevel(statItem.STAT_ID);
        // The level is clamped to 0..maxLevel before conversion, so a stored level above the cap
        // shows the capped value.
        int value   = (int)CommonLogicFunc.GetStatLevelToValue(_trainable.Stats_ID, Mathf.Clamp(statItem.STAT_LEVEL, 0, maxLevel));

        if (_statName != null)
            _statName.text  = StringTable.Instance.Format("Scene_Coach_ClipBoard_StatsNameColor", StringTableExtension.GetStatName(StringTable.Instance, _trainable.Stats_ID));

        if (_statValue != null)
            _statValue.text = StringTable.Instance.Format("Scene_Coach_ClipBoard_StatsNameColor", StringTableExtension.GetStatExpressWayName(StringTable.Instance, statItem.STAT_ID, value));

        if (_statLevel != null)
            _statLevel.text = GetStatLevel();
    }

    private void SetScoring()
    {
        if (scoring == null)
            return;

        // At max level the gauge is set to 1 of 1, so it shows full whatever the stored level is.
        long value      = _isMaxLevel ? 1 : statItem.STAT_LEVEL;
        long maxValue   = _isMaxLevel ? 1 : CommonLogicFunc.GetMaxStatLevel(statItem.STAT_ID);

        if (_isMaxLevel)
            scoring.formatFunc  = OnScoringMaxLevel;
        else
            scoring.formatFunc  = OnScoring;

        scoring.Init(value, 0, maxValue);
    }

    private void SetMasterUI()
    {
        if (_masterObject != null)
            _masterObject.SetActive(true);

        if (_progressObject != null)
            _progressObject.SetActive(false);

        if (_masterLabel != null)
            _masterLabel.DoRefresh(MonoSingleton<PCDataManager>.instance.userName);
    }

    private void SetProgressUI()
    {
        if (_masterObject != null)
            _masterObject.SetActive(false);

        if (_progressObject != null)
            _progressObject.SetActive(true);

        int price       = CommonLogicFunc.GetStatWorkPrice(statItem);
        string remainTime   = StringTable.Instance.GetDoubleRemainTimeString(new TimeSpan(0, 0, _workTime));
        string strInstantCompletion = StringTable.Instance.GetItem("Scene_Coach_Button_CompleteRightNow_Guide");
        // Despite its name, this is true when the stat is not at its limit break. Both purchase
        // buttons are enabled only in that case.
        bool isLimitBreak = !statItem.IsStatLimitBreak();

        if (_goldButton != null)
        {
            // The gold button shows two lines: the remaining work time and the gold price
            // formatted with the shared number format.
            _goldButton.GetComponentInChildren<UILabel>().text = string.Format("{0}\n{1}", remainTime, price.ToString(StringTableExtension.NumberFormat));
            _goldButton.isEnabled       = isLimitBreak;
        }

        if (_starButton != null)
        {
            // The star price is derived from the gold price and the work time.
            int value = (int)CommonLogicFunc.GetImmediatlyPriceWithGoldPrice(price, _workTime);
            _starButton.GetComponentInChildren<UILabel>().text  = string.Format("{0}\n{1}", strInstantCompletion, value.ToString(StringTableExtension.NumberFormat));
            _starButton.isEnabled       = isLimitBreak;
        }
    }

    private string OnScoringMaxLevel(long cur, long min, long max)
    {
        return StringTable.Instance.Format("Scene_Profile_StatsTap_StatsExpGage_Max", StringTable.Instance.GetItem("Common_Max"));
    }

    private string OnScoring(long cur, long min, long max)
    {
        // The fill percentage is rounded down. For example, level 3 of max 10 gives 3/10 × 100 =
        // 30, and 7 of 9 gives 77.7…, shown as 77.
        var percent     = (long)MathExt.RoundDown((cur / (double)max) * 100);
        var markStr        = StringTable.Instance.Format("Popup_TrainingResult_MyTrainingPointInfo", cur, max);
        var val         = StringTable.Instance.Format("Scene_Profile_StatsTap_CharacterExp_Color", percent);

        return string.Format("{0} {1}", markStr, val);
    }
    #endregion

    #region UI Event

    public void OnTraining()
    {
        if (!IsCanStatTraining())
            return;

        // The panel's flag is shared by every row of that panel. While one request is pending, any
        // further taps are ignored.
        if (_trainCoachPanel.isRequestServer)
            return;

        var price = CommonLogicFunc.GetStatWorkPrice(statItem);

        // Passes the price and this method itself to the currency exchange before the money check.
        MonoSingleton<GameItemManager>.instance.SetCurrencyExchange(price, OnTraining);

        if (UIPopupShortcut.CheckMoney(price))
        {
            // Set before the request and cleared in the callback, on both success and failure.
            _trainCoachPanel.isRequestServer    = true;

            MonoSingleton<TrainingManager>.instance.WorkStart(_trainable.Coach_ID, TrainingManager.eWorkType.COACH_STAT_WORK, (int)_trainable.Stats_ID, false, (result, coach_id) =>
            {
                if (result.isSuccess == false)
                    UIPopupShortcut.CreateServerRequestFailed(result, null);

                if (_trainCoachPanel != null)
                {
                    _trainCoachPanel.Refresh();
                }

                _trainCoachPanel.isRequestServer    = false;
            });
		}

		// The tutorial event is sent even when the money check failed and no request was made.
		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.isTutorial)
		{
			MonoSingleton<TutorialManager>.instance.SendEvent(gameObject.name);
		}
    }

    public void OnImmediately()
    {
        if (!IsCanStatTraining())
            return;

        var price       = CommonLogicFunc.GetStatWorkPrice(statItem);
        int starValue   = (int)CommonLogicFunc.GetImmediatlyPriceWithGoldPrice(price, _workTime);

        // Checks the star cost, passing true as the extra argument. Completion runs only if the
        // check succeeds.
        if (!UIPopupShortcut.CheckMoney(starValue, true))
            return;

        OnImmediatelyComplete();
    }

    public void OnDisableBtnClick()
    {
        // Explains a disabled button only when the stat is at its limit break. The message
        // combines the player's level and the stat's limit-break level.
        if (statItem != null && statItem.IsStatLimitBreak())
        {
            string title = StringTable.Instance.GetItem("Scene_Coach_Limit_Guide_Title");
            string desc = StringTable.Instance.Format("Scene_Coach_Limit_Guide_Desc", MonoSingleton<PCDataManager>.instance.level, CommonLogicFunc.GetStatLimitBreakLevel(statItem));

            UIPopupUtil.ShowCommonPopup(title, desc);
        }
    }

    private void OnImmediatelyComplete()
    {
        // Closes the current popup before the purchase request starts.
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        // Keeps the stat entry as read before the purchase. The result popup receives it as
        // TRAIN_PREV_STAT, next to the new coach status.
        StatItem prevItem   = statItem;

        MonoSingleton<TrainingManager>.instance.WorkPurchaseStat(_trainable.Coach_ID, statItem.STAT_ID, (result, coach_id) =>
        {
            if (result.isSuccess)
            {
                Intent it   = new Intent();
                it["COACH_STATUS"]      = MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach_id);
                it["TRAIN_PREV_STAT"]   = prevItem;

                UIPopupUtil.ShowPopup("TrainingResultPopup", it, true);

                if (_trainCoachPanel != null)
                {
                    _trainCoachPanel.Refresh();
                }

            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result, null);
            }
        });
    }

    #endregion

    #region UI external component

    private string GetStatLevel()
    {
        string result = string.Empty;

        // A max-level stat shows the Max text. Otherwise the label text and the colored level
        // number are joined with a space.
        if (_isMaxLevel)
        {
            result  = StringTable.Instance.GetItem("Popup_TrainingResult_Max");
        }
        else
        {
            string strStat  = StringTable.Instance.GetItem("Scene_Profile_StatsTap_Stats_LvTextColor");
            string lv       = StringTable.Instance.Format("Scene_Profile_StatsTap_Stats_LvValueColor", statItem.STAT_LEVEL);

            result          = string.Format("{0} {1}", strStat, lv);
        }
        return result;
    }
    #endregion
}
