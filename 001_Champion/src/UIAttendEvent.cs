/*
 * Fills the login attendance tab. init reads the event definition, the player's reward progress
 * and the start and end dates from the Parcel. It clones one reward cell per event day under grid,
 * then sets the labels, the day cells and the completion reward. Each entry into the panel
 * recomputes the statuses: attended days show success, missed earlier days show failure, and the
 * day whose reward was just received plays the delayed effect. gameEventAttendReward.reward_day is
 * the shared flag for that effect, and it is zeroed once the day effect is queued.
 */
using NorveVan;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;

public class UIAttendEvent : UITabActivity
{
    [SerializeField]
    private GameObject grid;
    [SerializeField]
    private UILabelHelper LabelSubTitle1;
    [SerializeField]
    private UILabelHelper LabelTerm;
    [SerializeField]
    private UILabelHelper LabelCompleteDayCount;
    [SerializeField]
    private UISlider uiSlider;
    [SerializeField]
    private AttendData completeRewardData;
    [SerializeField]
    private UITexture backTexture;
    
    private System.DateTime startTime;
    private System.DateTime endTime;
    
    private Evdebex.Event.GameEventAttendReward gameEventAttendReward;
    private Evdebex.Event.GameEventAttend gameEventAttend;

    /// <summary>
    /// Keyed by reward_item_day; Add throws ArgumentException if two event days share a day number.
    /// </summary>
    Dictionary<int, AttendDaysData> dicAttendRewardData = new Dictionary<int, AttendDaysData>();

    private class AttendDaysData
    {
        public AttendData _attendData;
        public Evdebex.Event.GameEventAttendDay _gameEventAttendDay;
    }
    
    public override void OnClose()
    {
    }

    /// <summary>
    /// Completion is evaluated before ShowSuccess because ShowSuccess zeroes reward_day, and the
    /// completion effect needs reward_day above 0.
    /// </summary>
    public override void OnEnterPanel() {
        ShowCompleteSuccess();
        ShowSuccess();
    }

    public override void OnLeavePanel()
    {
    }

    public override void init() {
        base.init();

        GameObject AttendItemPrefab = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "CommonRewardIcon_Event"));

        if ((Parcel.Contains("GAME_EVENT_ATTEND")))
        {
            // gameEventAttend and gameEventAttendReward are dereferenced later without null
            // checks, so both keys must be present.
            gameEventAttend = Parcel["GAME_EVENT_ATTEND"] as Evdebex.Event.GameEventAttend;
        }

        if ((Parcel.Contains("GAME_EVENT_ATTEND_REWARD")))
        {
            gameEventAttendReward = Parcel["GAME_EVENT_ATTEND_REWARD"] as Evdebex.Event.GameEventAttendReward;
        }

            // Both dates are read without a Contains check and parsed from their string form. A
            // missing key, or a string DateTime.Parse cannot read, throws here.
            object eEnd = Parcel["END_DATE"];
        System.DateTime eDtEnd = System.DateTime.Parse(eEnd.ToString());
        endTime = eDtEnd;
            
            object eStart = Parcel["START_DATE"];
        System.DateTime eDtStart = System.DateTime.Parse(eStart.ToString());
        startTime = eDtStart;
        


        
        string sURL = gameEventAttend.image_url;
        foreach (Evdebex.Event.GameEventAttendDay gameEventAttendDay in gameEventAttend.attend_event_days)
        {
            AttendDaysData _AttendRewardData = new AttendDaysData();
            
                // Cells are parented to grid in the order of attend_event_days.
                GameObject go = Instantiate(AttendItemPrefab, grid.transform);
                _AttendRewardData._attendData = go.GetComponent<AttendData>();
                _AttendRewardData._gameEventAttendDay = gameEventAttendDay;
                dicAttendRewardData.Add(gameEventAttendDay.reward_item_day, _AttendRewardData);
        }
        
        backTexture.DownloadTexture(this, sURL, OnDownloadTexture);

        SetUI();
        RewardSet();
        completeRewardSet();
        SetEventPeriodTime();
    }

    private void OnDownloadTexture(TelteRex.MaldivesResult result, Texture2D downloadedTexture)
    {
    }
    
    private void SetUI()
    {
        LabelSubTitle1.DoRefresh(gameEventAttend.complete_day_count);
        // The six arguments are start year, month and day, then end year, month and day.
        LabelTerm.DoRefresh(startTime.Year.ToString(),startTime.Month.ToString(), startTime.Day.ToString(), endTime.Year.ToString(),endTime.Month.ToString(),endTime.Day.ToString());

        LabelCompleteDayCount.DoRefresh(gameEventAttendReward.days.Count, gameEventAttend.complete_day_count);
        // The progress ratio is capped at 1: 3 of 7 days gives about 0.43, and 7 or more gives 1.
        // A complete_day_count of 0 also gives 1, since the comparison is checked before dividing.
        uiSlider.value = gameEventAttendReward.days.Count >= gameEventAttend.complete_day_count ? 1 : (float)gameEventAttendReward.days.Count / ((float)gameEventAttend.complete_day_count);
        
    }

    private void SetEventPeriodTime() {
        // New-user and comeback events hide the fixed date range.
        if(gameEventAttend.condition.Equals("NewUser") || gameEventAttend.condition.Equals("ComebackUser")) {
            LabelTerm.gameObject.SetActive(false);

        }
    }
    
    private void RewardSet()
    {

        foreach (KeyValuePair<int , AttendDaysData> _data in dicAttendRewardData)
        {
            int nDay = _data.Key;
            eAttendCheck eCheck = eAttendCheck.INVALID;
            Evdebex.Event.GameEventAttendDay gameEventAttendDay = _data.Value._gameEventAttendDay;
            // Example with current_day 4 and days {1, 2, 4}: days 1, 2 and 4 are SUCCESS, and day
            // 3 is FAIL. Days 5 and up are INVALID with no marker, and day 4 also gets the today
            // highlight.
            if (gameEventAttendReward.days.Contains(nDay) )
            {
                eCheck = eAttendCheck.SUCCESS;
                
            } 
            else if( nDay < gameEventAttendReward.current_day)
            {
                eCheck = eAttendCheck.FAIL;
            }
            _data.Value._attendData.initialization(eCheck, gameEventAttendDay.reward_item_value, gameEventAttendDay.reward_item_id, gameEventAttendDay.reward_item_type, gameEventAttendDay.reward_item_day);

            if(gameEventAttendReward.current_day == nDay) {
                _data.Value._attendData.showToDay(true);
            }


        }
    }
    private void completeRewardSet() {
        eAttendCheck eCheck = eAttendCheck.INVALID;
        // Uses >=, so extra attended days still count as complete.
        if(gameEventAttendReward.days.Count >= gameEventAttend.complete_day_count) {
            eCheck = eAttendCheck.SUCCESS;
        }
        completeRewardData.initialization(eCheck, gameEventAttend.complete_day_item_value, gameEventAttend.complete_day_item_id, gameEventAttend.complete_day_item_type,0);
    }
    /// <summary>
    /// Queues only the delayed effects: on the completion cell, and on the current day when it
    /// matches reward_day. It zeroes reward_day the same way ShowSuccess does.
    /// </summary>
    private void ShowSuccessfx()
    {
        if( gameEventAttend.complete_day_count == gameEventAttendReward.days.Count && gameEventAttendReward.reward_day > 0) {
            completeRewardData.showRewardCheck(eAttendCheck.SUCCESSFX);
        }

        foreach (KeyValuePair<int, AttendDaysData> _data in dicAttendRewardData)
        {
            int nDay = _data.Key;
            Evdebex.Event.GameEventAttendDay gameEventAttendDay = _data.Value._gameEventAttendDay;

            if (gameEventAttendReward.current_day == nDay && gameEventAttendReward.reward_day == gameEventAttendReward.current_day)
            {
                gameEventAttendReward.reward_day = 0;
                _data.Value._attendData.showRewardCheck(eAttendCheck.SUCCESSFX);
            }
        }
    }

    private void ShowCompleteSuccess() {
        eAttendCheck eCheck = eAttendCheck.INVALID;
        if(gameEventAttendReward.days.Count >= gameEventAttend.complete_day_count) {
            eCheck = eAttendCheck.SUCCESS;
        }

        // Equality, not >=, picks the effect. With complete_day_count 7, seven attended days and
        // reward_day above 0 show the effect, while eight days show plain SUCCESS.
        if(gameEventAttend.complete_day_count == gameEventAttendReward.days.Count && gameEventAttendReward.reward_day > 0 ) {
            eCheck = eAttendCheck.SUCCESSFX;
        }

        completeRewardData.showRewardCheck(eCheck);
    }

    private void ShowSuccess()
    {


        foreach (KeyValuePair<int, AttendDaysData> _data in dicAttendRewardData)
        {
            int nDay = _data.Key;
            eAttendCheck eCheck = eAttendCheck.INVALID;
            Evdebex.Event.GameEventAttendDay gameEventAttendDay = _data.Value._gameEventAttendDay;
            
            if (gameEventAttendReward.days.Contains(nDay))
            {
                eCheck = eAttendCheck.SUCCESS;
                
            }
            else if (nDay < gameEventAttendReward.current_day)
            {
                eCheck = eAttendCheck.FAIL;
            }

            if(gameEventAttendReward.current_day == nDay && gameEventAttendReward.reward_day == gameEventAttendReward.current_day)
            {
                // This writes to the reward object the popup took from the event manager, so on
                // later entries reward_day no longer matches and the effect is not replayed.
                gameEventAttendReward.reward_day = 0;
                eCheck = eAttendCheck.SUCCESSFX;

            }

            _data.Value._attendData.showRewardCheck(eCheck);
        }
    }
}
