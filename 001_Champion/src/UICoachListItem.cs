/*
 * A single coach entry in a coach list. OnCreate takes the coach and a selection callback from an
 * Intent, then Refresh asks TrainingManager which of four states the coach is in, and RepositionUI
 * sets the portrait, tint, marks and progress ring for that state. FixedUpdate keeps the ring and
 * the remaining-time label current on each physics step. The static current field holds the
 * selected entry, shared by all instances, so selecting one deselects the previous one and
 * destroying the selected one clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.GameItem;
using Champion.Game;
using Evdebex.Coach;
using Evdebex.Xml;
using Evdebex.StringTable;

/// <summary>
/// UI 코치 리스트 아이템 
/// v2 
/// </summary>
public class UICoachListItem : MonoBehaviour {
    
    #region Variables

    /// <summary>
    /// Static and shared by every list item; null until the first selection and after the selected
    /// item is destroyed.
    /// </summary>
    public static UICoachListItem current;

    [SerializeField]
    private UISprite _workProgress;

    [SerializeField]
    private UIResourceTexture _coachTexture;

    [SerializeField]
    private UISprite _workCompleteMark;

    [SerializeField]
    private UISprite _purchasableMark;

    [SerializeField]
    private GameObject _newIcon;

    [SerializeField]
    private GameObject _SelectionMark;

    /// <summary>
    /// Applied to the progress ring only while a LEVEL or STAT task is running or complete.
    /// </summary>
    [SerializeField]
    private Color _WorkingColor = ColorExtensions.ParseFromIntValues("56,0,0,170");
    [SerializeField]
    private Color _IdleColor = Color.white;

    [SerializeField]
    private UISprite _tint;

    [SerializeField]
    private GameObject _remainTimeObject;

    [SerializeField]
    private UILabel _remainTimeLabel;

    [SerializeField]
    private UILabel _coachStatLabel;

    private Coach coach;
    public Coach Coach
    {
        get
        {
            return coach;
        }
    }
    /// <summary>
    /// Null means TrainingManager has no status for this coach; that makes the state NOT_EMPLOY and
    /// makes SoundPlay return early.
    /// </summary>
    private CoachStatus status;

    public delegate void OnSelectItem( GameObject obj , int coachId );
    private OnSelectItem onSelect;
    
    private enum CoachState
    {
        NOT_EMPLOY, // 채용 되지 않음 (훈련장 미출시 또는 신규 코치)
        WORKING, // 훈련 중
        WORK_COMPLETE, // 훈련 완료
        TRAINABLE, // 훈련 가능
    }

    private CoachState state = CoachState.NOT_EMPLOY;
    #endregion

    #region Controller
    /// <summary>
    /// The Intent must carry "COACH_DATA" as a Coach and "ON_SELECT" as an OnSelectItem; a wrong
    /// type under ON_SELECT makes the cast throw. The GameObject is renamed after the ID, so coach
    /// 12 becomes "Coach_12".
    /// </summary>
    public void OnCreate(Intent it)
    {
        coach = it["COACH_DATA"] as Coach;
        onSelect = (OnSelectItem)it["ON_SELECT"];

        name = string.Format("Coach_{0}", coach.Coach_ID);

        if (_coachStatLabel != null)
        {
            _coachStatLabel.text = MarlboroExtension.GetTitleString(coach);
        }
        Refresh();
    }

    /// <summary>
    /// The checks run in order, so a coach reported as both working and complete is treated as
    /// WORKING.
    /// </summary>
    [TelteRex.MaldivesService(TelteRex.eMaldivesService.OnRefresh)]
    public void Refresh()
    {
        status = MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach.Coach_ID);
        if (status == null)
        {
            state = CoachState.NOT_EMPLOY;
        }
        else if (MonoSingleton<TrainingManager>.instance.isWorking(status.Coach_ID))
        {
            state = CoachState.WORKING;
        }
        else if (MonoSingleton<TrainingManager>.instance.isWorkComplete(status.Coach_ID))
        {
            state = CoachState.WORK_COMPLETE;
        }
        else
        {
            state = CoachState.TRAINABLE;
        }

        RepositionUI(state);
    }
    #endregion

    #region View

    /// <summary>
    /// A NOT_EMPLOY coach gets a black portrait and the tint. Locked means not visible and without
    /// a status; purchasable means not locked yet still NOT_EMPLOY. The price icon is FREE once the
    /// coach's achievement reward has been claimed, and PUFF otherwise.
    /// </summary>
    private void RepositionUI(CoachState state)
    {
        _coachTexture.mainTexture = TrainingManager.GetCoachIcon(coach.Coach_ID);
        _coachTexture.color = state == CoachState.NOT_EMPLOY ? Color.black : Color.white;

        _workProgress.cachedGameObject.SetActive(state == CoachState.WORKING || state == CoachState.WORK_COMPLETE);
        _workCompleteMark.cachedGameObject.SetActive(state == CoachState.WORK_COMPLETE);

        bool showLockEffect = state == CoachState.NOT_EMPLOY;
        bool isLocked = !coach.isVisible && status == null;
        bool isPurchasable = !isLocked && state == CoachState.NOT_EMPLOY;
        
        _tint.cachedGameObject.SetActive(isLocked || showLockEffect);

        bool isFreeState = MonoSingleton<AchievementManager>.instance.IsRewarded(coach.AchievementID);
        _purchasableMark.spriteName = MarlboroExtension.GetPriceIconName(isFreeState ? eMoneyType.FREE : eMoneyType.PUFF);
        _purchasableMark.cachedGameObject.SetActive(isPurchasable);

        // While working or complete, the ring color changes only for LEVEL or STAT tasks; any
        // other task type keeps its previous color.
        if (state == CoachState.WORKING || state == CoachState.WORK_COMPLETE)
        {
            if(status.TaskState == eTaskType.LEVEL || status.TaskState == eTaskType.STAT)
            {
                _workProgress.color = _WorkingColor;
            }
        }
        else
        {
            _workProgress.color = _IdleColor;
        }

        if (_newIcon != null)
        {
            bool showNewIcon = MonoSingleton<TrainingManager>.instance.isNewCoach(coach.Coach_ID);
            _newIcon.SetActive(showNewIcon);
        }

        WorkProgress(state);
    }

    private void FixedUpdate()
    {
        WorkProgress(state);
    }

    /// <summary>
    /// The ring shows the remaining share of the task, clamped to 0..1. For example, a 3600-second
    /// task with 900 seconds left gives a fill of 0.25, so the ring empties as the work proceeds.
    /// TRAINABLE and WORK_COMPLETE both clear it.
    /// </summary>
    private void WorkProgress(CoachState state)
    {
        if (state == CoachState.TRAINABLE)
        {
            _remainTimeObject.SetActive(false);
            _workProgress.fillAmount = 0;
        }
        else if (state == CoachState.WORK_COMPLETE)
        {
            _remainTimeObject.SetActive(false);
            _workProgress.fillAmount = 0;
        }
        else if (state == CoachState.WORKING)
        {
            _remainTimeObject.SetActive(true);

            double totalSec = (status.useEndTime - status.useStartTime).TotalSeconds;
            double remainSec = status.GetRemainTime().TotalSeconds;

            _workProgress.fillAmount = Mathf.Clamp((float)(remainSec / totalSec), 0f, 1f);

            _remainTimeLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRemainTimeString(status.GetRemainTime());
        }
        else
        {
            _remainTimeObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }

    public void OnDeselected()
    {
        if (_SelectionMark != null)
        {
            _SelectionMark.SetActive(false);
        }
    }

    #endregion

    #region Event Handler

    /// <summary>
    /// The sound plays only when another item was already selected, so the very first selection is
    /// silent. The previous item is deselected, the new-coach flag is dropped in TrainingManager,
    /// and the callback fires last.
    /// </summary>
    public void OnSelectCoach()
    {
        if (current != null)
        {
            current.OnDeselected();
            SoundPlay();
        }
        current = this;

        MonoSingleton<TrainingManager>.instance.RemoveNewCoach(coach.Coach_ID);

        if (_SelectionMark != null)
        {
            _SelectionMark.SetActive(true);
        }

        if (_newIcon != null)
        {
            _newIcon.SetActive(false);
        }

        if (onSelect != null)
        {
            onSelect(gameObject, coach.Coach_ID);
        }
    }
    
    /// <summary>
    /// Plays nothing when the coach or its status is missing or TrainingManager is unavailable;
    /// otherwise the sound is chosen from the coach and its current task.
    /// </summary>
    void SoundPlay()
    {
        if (coach == null || status == null)
        {
            return;
        }

        if (MonoSingleton<TrainingManager>.available)
        {
            MonoSingleton<TrainingManager>.instance.SoundPlay(coach, status.TaskState);
        }
    }
    #endregion

}
