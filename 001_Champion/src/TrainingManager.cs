/*
 * Keeps the client's copy of the player's coaches in step with the training server and turns that
 * state into UI text, sounds, badges and timed alerts. Recruited coaches are held in _coachStatus
 * by coach id. The server actions (employ, start, cancel, done, level up, purchase, release) each
 * send a TrainingService request. On success they merge the returned status through
 * RefreshCoachStatus, which recomputes the training badge before the caller's callback runs. A
 * named coroutine sleeps until each working coach's end time and posts a local notification;
 * because it works from a snapshot, changes to working coaches restart it. Coach speech lines are
 * loaded once into messagePool, and GetCoachScript picks a state and a random line, leaving both
 * in fields that later calls read.
 */
using TelteRex;
using TelteRex.Util;
using Champion.Game;
using Champion.UI;
using Evdebex;
using Evdebex.Coach;
using Evdebex.Common;
using Evdebex.SkillTraining;
using Evdebex.SkillTrainingCoach;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Tutorial;
using Evdebex.UserData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Advertisement;
using Champion.Advertisement;
using Evdebex.Xml;

public class TrainingManager : MonoSingleton<TrainingManager>
{
    /// <summary>
    /// Work kinds a caller can name; the only value maps to eTaskType.WORKING in GetTask.
    /// </summary>
    public enum eWorkType
    {
        COACH_STAT_WORK,
    }

    public delegate void OnActionResult( MaldivesResult result );
    /// <summary>
    /// Callback for the coach actions below; coach_id is the id from the server's reply on success
    /// and -1 when the request failed.
    /// </summary>
    public delegate void OnWorkActionResult( MaldivesResult result, int coach_id );

    /// <summary>
    /// Speech states for coach lines. InitCoachScript puts each value's name into a string-table
    /// key, such as "_REST_", so renaming or adding a value changes which lines are found.
    /// </summary>
    public enum CoachScriptState
    {
        NOT_EMPLOY,
        REST,
        STAT_WORK,
        LEVEL_WORK,
        STAT_WORK_DONE,
        LEVEL_WORK_DONE,
        MASTER,

        POPUP_SELECT_STAT,
        POPUP_STAT_WORK_RESULT,
        POPUP_EMPLOY_RESULT,

        LIMIT,
        ALL_LIMIT,
    }

    /// <summary>
    /// Training experience as last reported by a stat purchase or release reply; the
    /// POPUP_STAT_WORK_RESULT line shows it.
    /// </summary>
    public int TrainExp { get; private set; }

    /// <summary>
    /// Preference key for a coach's "new" flag; coach 7 gives "HereComesNewCoach_7".
    /// </summary>
    readonly string NewCoachKey = "HereComesNewCoach_{0}";

    /// <summary>
    /// Status of each recruited coach by coach id; having an entry is what IsRecruited treats as
    /// recruited. Entries are updated in place by RefreshCoachStatus but replaced by
    /// OnRequestCoachList.
    /// </summary>
    protected Dictionary<int, CoachStatus> _coachStatus = new Dictionary<int, CoachStatus>();

    /// <summary>
    /// Speech lines per coach id, then per script state; filled once by InitCoachScript and never
    /// cleared.
    /// </summary>
    private Dictionary<int, Dictionary<CoachScriptState, string[]>> messagePool = new Dictionary<int, Dictionary<CoachScriptState, string[]>>();
    /// <summary>
    /// Line table of the coach last passed to GetCoachScript(int); the explicit-state overload and
    /// GetCurrentScript read it as it was left.
    /// </summary>
    private Dictionary<CoachScriptState, string[]> curScriptMap = new Dictionary<CoachScriptState, string[]>();

    /// <summary>
    /// Index of the last randomly picked line, and the state chosen by the last GetCoachScript(int)
    /// call; GetCurrentScript combines the two.
    /// </summary>
    private int scriptIdx;
    private CoachScriptState scriptState;

    /// <summary>
    /// Set to false when a WorkDone request is sent and back to true when its reply arrives,
    /// whether the reply succeeded or not.
    /// </summary>
    bool isResultTrainingWorkDoneSuccess = true;

    /// <summary>
    /// Name of the last clip started by SoundPlay, so the next call can stop it first.
    /// </summary>
    string _curPlaySoundName = string.Empty;

    /// <summary>
    /// Ad settings are read lazily: isAdValid is null until IsAdValid first runs. AdCondition stays
    /// null when the ad row's condition isn't a whole number.
    /// </summary>
    private bool? isAdValid;
    private int? AdCondition;
    private AdUnitData adUnitData;

    private int AdId
    {
        get
        {
            // Gives 0 whenever no ad row was found, so WorkStart with ad set still sends an id.
            return IsAdValid ? (adUnitData != null ? adUnitData.ID : 0) : 0;
        }
    }

    private bool IsAdValid
    {
        get
        {
            // The table is read once; a missing "SkillTraining" row is cached as false and not
            // looked up again.
            if (!isAdValid.HasValue)
            {
                adUnitData = AdTable.Instance.Get("SkillTraining");
                isAdValid = adUnitData != null;
                if (adUnitData != null)
                {
                    int condition;
                    if (int.TryParse(adUnitData.ParamCondition, out condition))
                    {
                        AdCondition = condition;
                    }
                }
            }
            return isAdValid.Value;
        }
    }

    /// <summary>
    /// Loads the coach list from the server. Speech lines are built from the coach table right
    /// away, without waiting for the reply.
    /// </summary>
    public override void Init()
    {
        this.LoadCoachList();
        InitCoachScript();
    }

    /// <summary>
    /// Seeds the coaches from a list already in the intent. If "COACHES" is missing or of another
    /// type, the cast gives null and OnRequestCoachList ignores it, but speech lines and the badge
    /// are still set up.
    /// </summary>
    public override void Init( Intent it )
    {
        this.OnRequestCoachList( MaldivesResult.CreateSuccess(), it["COACHES"] as List<CoachStatus> );
        InitCoachScript();
        this.UpdateNotification();
    }

    /// <summary>
    /// The coroutine is started by name so it can be stopped by name. Stopping first keeps at most
    /// one copy running and makes it rebuild its list of working coaches.
    /// </summary>
    void RegisterNotification()
    {
        StopCoroutine( "NotifyWorkingDone" );
        StartCoroutine( "NotifyWorkingDone" );
    }

    void UnregisterNotification()
    {
        StopCoroutine( "NotifyWorkingDone" );
    }

    /// <summary>
    /// The list is taken once, when the coroutine starts. Working coaches are visited in end-time
    /// order; each wait is worked out again from the current time, so waits add up to the real end
    /// times. Example: coaches ending in 60 s and 90 s give a 60 s wait, an alert, then about 30 s
    /// and a second alert.
    /// </summary>
    IEnumerator NotifyWorkingDone()
    {
        SortedList<DateTime, CoachStatus> workings = this.GetSortedWorkingList();
        if( workings == null || workings.Count == 0 )
        {
            yield break;
        }else
        {
            for( int i = 0; i < workings.Count; ++i )
            {
                CoachStatus item = workings.Values[i];
                // A coach whose end time has already passed gets no wait, so its alert is posted
                // at once.
                TimeSpan leftTime = item.useEndTime - Constants.UTCNow;

                if( leftTime.TotalSeconds > 0 )
                {
                    // Real-time seconds, so the wait isn't stretched or frozen by the game's time
                    // scale.
                    yield return YieldInstructionCache.WaitForSecondsRealtime( (float) leftTime.TotalSeconds );
                }

                Notification noti = Notification.Create( "TraningComplete" );
                SkillTrainingItemData trainingData = null;
                BaseTable<int, SkillTrainingItemData, SkillTrainingContainer, SkillTrainingTable>.Items.TryGetValue( item.currentTrainingID, out trainingData );
                // When the training row or the notification text is missing, the alert is still
                // posted with whatever text Notification.Create gave it.
                if( trainingData != null )
                {
                    NotificationData data = NotificationTable.Get( "TraningComplete" );
                    if( data != null )
                    {
                        string text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format( data.textIdSingular, trainingData.GetPoint );
                        noti.SetText( text );
                    }
                }

                noti.Notify();
                // The badge is recomputed after every alert, since a coach's end time has just
                // been reached.
                this.UpdateNotification();
            }
        }
    }

    /// <summary>
    /// Puts a recruited coach back to standby with no times and TaskValue -1; unrecruited ids are
    /// ignored. Only the local copy changes; no request is sent.
    /// </summary>
    public void ResetCoachStatus( int coach_id )
    {
        if( !this.IsRecruited( coach_id ) )
        {
            return;
        }

        _coachStatus[coach_id].useEndTime = DateTime.MinValue;
        _coachStatus[coach_id].useStartTime = DateTime.MinValue;
        _coachStatus[coach_id].TaskState = eTaskType.Standby;
        _coachStatus[coach_id].TaskValue = -1;
    }

    /// <summary>
    /// Flags a coach as new for the UI only if it isn't recruited and no flag is stored yet. A
    /// stored value is kept as it is rather than overwritten.
    /// </summary>
    public void SetNewCoach( int coach_id )
    {
        if( this.IsRecruited( coach_id ) )
        {
            return;
        }

        string key = string.Format( NewCoachKey, coach_id );
        string saver = CommonUtil.GetString( key, string.Empty );

        if( string.IsNullOrEmpty( saver ) )
        {
            // Stores "True", which bool.Parse in isNewCoach reads back as true.
            CommonUtil.SetString( key, true.ToString() );
        }
    }

    /// <summary>
    /// Deletes the flag whatever the coach's state; it is the only shown way to clear it once
    /// recruited.
    /// </summary>
    public void RemoveNewCoach( int coach_id )
    {
        string key = string.Format( NewCoachKey, coach_id );
        CommonUtil.DeleteKey( key );
    }

    /// <summary>
    /// Recruited coaches always count as not new, whatever flag is stored; a missing key reads as
    /// "False".
    /// </summary>
    public bool isNewCoach( int coach_id )
    {
        if( this.IsRecruited( coach_id ) )
        {
            return false;
        }

        string key = string.Format( NewCoachKey, coach_id );
        return bool.Parse( CommonUtil.GetString( key, false.ToString() ) );
    }

    /// <summary>
    /// Unlike the single-coach check, this doesn't skip recruited coaches: any coach in the table
    /// with a stored true flag makes it true. It is false when the coach table isn't loaded.
    /// </summary>
    public bool isNewCoach()
    {
        if( BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance == null )
        {
            return false;
        }

        foreach( Coach coach in BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.Values )
        {
            string key = string.Format( NewCoachKey, coach.Coach_ID );
            if( bool.Parse( CommonUtil.GetString( key, false.ToString() ) ) )
                return true;
        }

        return false;
    }

    public override void OnReset()
    {
    }

    #region Api

    public void LoadCoachList()
    {
        TrainingService.RequestCoachList( this.OnRequestCoachList );
    }

    /// <summary>
    /// Picks a category title from the coach's first trainable stat only; stats outside the listed
    /// groups give "[ERROR]". The ATK_BODY, ATK_VITAL and ATK_COMBINATION group maps to the
    /// COMBINATION title.
    /// </summary>
    public string getTrainingTypeString( Coach coach )
    {
        switch( coach.TrainableStats[0].Stats_ID )
        {
            case StatType.ATK_BODY:
            case StatType.ATK_VITAL:
            case StatType.ATK_COMBINATION:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_COMBINATION" );
                }
            case StatType.ATK_BODY_CRI:
            case StatType.ATK_VITAL_CRI:
            case StatType.ATK_COMBINATION_CRI:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_CRITICAL" );
                }
            case StatType.HP:
            case StatType.HP_RECOVER:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_HEALTH" );
                }
            case StatType.DEF_BODY:
            case StatType.DEF_VITAL:
            case StatType.DEF_COMBINATION:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_RESIST" );
                }
            case StatType.SPEED:
            case StatType.STAMINA:
            case StatType.RECOVER_STAMINA:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_SPEED" );
                }
            case StatType.FORCE_BODY:
            case StatType.FORCE_VITAL:
            case StatType.FORCE_COMBINATION:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_POWER" );
                }
        }

        return "[ERROR]";
    }

    /// <summary>
    /// Same grouping as getTrainingTypeString, but returns the category's description text.
    /// </summary>
    public string getTrainingCategoryString( Coach coach )
    {
        switch( coach.TrainableStats[0].Stats_ID )
        {
            case StatType.ATK_BODY:
            case StatType.ATK_VITAL:
            case StatType.ATK_COMBINATION:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_Desc_COMBINATION" );
                }
            case StatType.ATK_BODY_CRI:
            case StatType.ATK_VITAL_CRI:
            case StatType.ATK_COMBINATION_CRI:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_Desc_CRITICAL" );
                }
            case StatType.HP:
            case StatType.HP_RECOVER:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_Desc_HEALTH" );
                }
            case StatType.DEF_BODY:
            case StatType.DEF_VITAL:
            case StatType.DEF_COMBINATION:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_Desc_RESIST" );
                }
            case StatType.SPEED:
            case StatType.STAMINA:
            case StatType.RECOVER_STAMINA:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_Desc_SPEED" );
                }
            case StatType.FORCE_BODY:
            case StatType.FORCE_VITAL:
            case StatType.FORCE_COMBINATION:
                {
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Common_StatsCategory_Desc_POWER" );
                }
        }

        return "[ERROR]";
    }

    #endregion

    /// <summary>
    /// Failed replies and null lists leave the known coaches unchanged. Coaches missing from the
    /// list are kept, not removed.
    /// </summary>
    private void OnRequestCoachList( MaldivesResult result, List<CoachStatus> coaches )
    {
        if( !result.isSuccess )
        {
            return;
        }

        if( coaches == null )
        {
            return;
        }

        foreach( var status in coaches )
        {
            if( _coachStatus.ContainsKey( status.Coach_ID ) )
            {
                // Replaces the stored object instead of copying fields into it as
                // RefreshCoachStatus does, so references to the old status object stop seeing
                // updates.
                _coachStatus[status.Coach_ID] = status;
            }
            else
            {
                _coachStatus.Add( status.Coach_ID, status );
            }
        }

        // Restarted so the alert coroutine's snapshot includes the end times just received.
        this.RegisterNotification();
    }

    public Dictionary<int, Coach> GetCoachList()
    {
        return BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches;
    }

    /// <summary>
    /// Visible coaches from the table, plus recruited coaches even if hidden, sorted by ascending
    /// ShowPriority. List.Sort isn't stable, so coaches with equal priority can come back in any
    /// order.
    /// </summary>
    public List<Coach> GetOrderedCoachList()
    {
        List<Coach> orderedCoaches = new List<Coach>();
        foreach( var coach in BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.Values )
        {
            if( coach.isVisible )
            {
                orderedCoaches.Add( coach );
            }
        }

        foreach( var status in _coachStatus.Values )
        {
            // Skips recruited coaches already added as visible, so none is listed twice.
            if( orderedCoaches.Find( o => o.Coach_ID == status.Coach_ID ) == null )
            {
                orderedCoaches.Add( GetCoach( status.Coach_ID ) );
            }
        }

        orderedCoaches.Sort( ( o1, o2 ) =>
        {
            return o1.ShowPriority.CompareTo( o2.ShowPriority );
        } );

        return orderedCoaches;
    }

    public Coach GetCoach( int coachId )
    {
        if( !BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.ContainsKey( coachId ) )
        {
            return null;
        }

        return BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches[coachId];
    }

    /// <summary>
    /// Each recruited coach in WORKING state, in dictionary order; GetSortedWorkingList gives the
    /// same coaches ordered by end time.
    /// </summary>
    public List<CoachStatus> GetWorkingList()
    {
        List<CoachStatus> workingList = new List<CoachStatus>();

        foreach( var status in _coachStatus.Values )
        {
            if( status.TaskState == eTaskType.WORKING )
            {
                workingList.Add( status );
            }
        }

        return workingList;
    }

    public SortedList<DateTime, CoachStatus> GetSortedWorkingList()
    {
        SortedList<DateTime, CoachStatus> workingList = new SortedList<DateTime, CoachStatus>();

        foreach( var status in _coachStatus.Values )
        {
            if( status.TaskState == eTaskType.WORKING )
            {
                // The end time is the key, so the list is ordered soonest first for
                // NotifyWorkingDone.
                workingList.Add( status.useEndTime, status );
            }
        }

        return workingList;
    }

    public CoachStatus GetCoachStatus( int coachId )
    {
        if( this._coachStatus.ContainsKey( coachId ) )
        {
            return this._coachStatus[coachId];
        }

        return null;
    }

    /// <summary>
    /// Reads the entry stored under coach id 0. UpdateNotification and GetTrainingItem use that
    /// same entry.
    /// </summary>
    public CoachStatus GetCoachStatus()
    {
        if( this._coachStatus.ContainsKey( 0 ) )
        {
            return this._coachStatus[0];
        }

        return null;
    }

    /// <summary>
    /// Indexes the id-0 entry directly, so that entry must exist before this is called.
    /// </summary>
    public SkillTrainingItemData GetTrainingItem()
    {
        return BaseTable<int, SkillTrainingItemData, SkillTrainingContainer, SkillTrainingTable>.Instance.GetSkillTrainingItemData( this._coachStatus[0].currentTrainingID );
    }

    public static UnityEngine.Texture GetCoachIcon( int coach_id )
    {
        // "{0:000}" pads the id to at least three digits: coach 7 gives
        // "TCH_CoachGUI_itm_Coach007", and 1234 stays "1234".
        string path = string.Format( "Textures/Coach_Icon/TCH_CoachGUI_itm_Coach{0:000}", coach_id );

        return ResourceManager.LoadTexture(path);
    }

    public UnityEngine.Texture GetCoachIllust( int coach_id )
    {
        string path = string.Format( "Textures/Coach_illust/TCH_CoachGUI_illu_Coach{0:000}", coach_id );

        return ResourceManager.LoadTexture( path );
    }

    public GameObject GetCoach2DAnimationIllust( int coach_id )
    {
        string path = string.Format( "Textures/Coach_illust/CoachMesh_illust_Coach{0:000}", coach_id );

        return ResourceManager.LoadPrefab( path );
    }

    public GameObject GetCoach2DAnimationIllust( string prefabName )
    {
        string path = string.Format( "Textures/Coach_illust/{0}", prefabName );

        return ResourceManager.LoadPrefab( path );
    }

    /// <summary>
    /// Counts recruited coaches whose task state equals the one given; 0 when none match.
    /// </summary>
    public int GetCoachCountByState( eTaskType state )
    {
        if( _coachStatus == null || _coachStatus.Count < 0 )
        {
            return 0;
        }

        int count = 0;

        foreach( var each in _coachStatus.Values )
        {
            if( each.TaskState == state )
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Gathers every coach in the table that can train the stat, then returns the status of the
    /// first of them that is recruited, in the table's enumeration order. Null when none is
    /// recruited.
    /// </summary>
    public CoachStatus GetCoachStatusByStat( StatType type )
    {
        List<int> coachIds = new List<int>();
        foreach( var coach in BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.Values )
        {
            if( coach.TrainableStats.Exists( x => x.Stats_ID == type ) )
            {
                coachIds.Add( coach.Coach_ID );
            }
        }

        for( int i = 0; i < coachIds.Count; i++ )
        {
            if( _coachStatus.ContainsKey( coachIds[i] ) )
            {
                return _coachStatus[coachIds[i]];
            }
        }

        return null;
    }

    public bool IsRecruited( int coachId )
    {
        return _coachStatus.ContainsKey( coachId );
    }

    /// <summary>
    /// True when any coach able to train the stat is recruited.
    /// </summary>
    public bool IsRecruited( StatType type )
    {
        List<int> coachIds = new List<int>();
        foreach( var coach in BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.Values )
        {
            if( coach.TrainableStats.Exists( x => x.Stats_ID == type ) )
            {
                coachIds.Add( coach.Coach_ID );
            }
        }

        bool recruited = false;
        for( int i = 0; i < coachIds.Count; i++ )
        {
            if( _coachStatus.ContainsKey( coachIds[i] ) )
            {
                recruited = true;
            }
        }

        return recruited;
    }

    /// <summary>
    /// Ignores recruitment. Coaches are tried in table order and, for each, every requested type,
    /// so table order comes first. Example: with [HP, SPEED], a coach training only SPEED that
    /// comes before an HP coach is the one returned.
    /// </summary>
    public Coach GetCoachByStatTypes( StatType[] types )
    {
        var it = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.GetEnumerator();
        while( it.MoveNext() )
        {
            for( int i = 0; i < types.Length; i++ )
            {
                if( it.Current.Value.TrainableStats.Find( x => x.Stats_ID == types[i] ) != null )
                {
                    return it.Current.Value;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// True when some recruited coach found in the coach table is on standby and has at least one
    /// trainable stat below its maximum level. Coaches missing from the table are skipped.
    /// </summary>
    public bool IsMoreWork()
    {
        bool isMoreTask = false;

        var it = _coachStatus.GetEnumerator();
        while( it.MoveNext() )
        {
            int coach_id = it.Current.Key;
            if( BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches.ContainsKey( coach_id ) == false )
            {
                continue;
            }

            var coach = BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches[coach_id];

            for( int i = 0; i < coach.TrainableStats.Count; i++ )
            {
                if( coach.TrainableStats.Count > i && CommonLogicFunc.GetMaxStatLevel( coach.TrainableStats[i].Stats_ID ) > MonoSingleton<PCDataManager>.instance.stats[coach.TrainableStats[i].Stats_ID].STAT_LEVEL )
                {
                    if( it.Current.Value.TaskState == eTaskType.Standby )
                    {
                        isMoreTask = true;
                    }
                }
            }
        }

        return isMoreTask;
    }

    /// <summary>
    /// The reply status is merged before the callback runs, so the callback already sees the coach
    /// as recruited.
    /// </summary>
    public void EmployCoach( int coach_id, OnWorkActionResult result )
    {
        TrainingService.RequestEmployCoach( coach_id, ( employ_result, employed ) =>
        {
            int target_id = -1;
            if( employ_result.isSuccess )
            {
                target_id = employed.Coach_ID;

                this.RefreshCoachStatus( employed );
            }

            if( result != null )
            {
                result( employ_result, target_id );
            }
        } );
    }

    /// <summary>
    /// Same flow as EmployCoach but through the other employ request.
    /// </summary>
    public void EmployCoachByCash( int coach_id, OnWorkActionResult result )
    {
        TrainingService.RequestEmployCoachByStar( coach_id, ( employ_result, employed ) =>
        {
            int target_id = -1;
            if( employ_result.isSuccess )
            {
                target_id = employed.Coach_ID;

                this.RefreshCoachStatus( employed );
            }

            if( result != null )
            {
                result( employ_result, target_id );
            }
        } );
    }

    /// <summary>Starts a coach's work on a stat without an ad; the server knows one work type only.</summary>
    public void WorkStart(int coach_id, eWorkType type, int taskValue, bool isCash, OnWorkActionResult result)
    {
        WorkStart(coach_id, taskValue, isCash, false, result);
    }

    /// <summary>
    /// adId stays null unless an ad is asked for. AdId can then still be 0 when no ad row exists.
    /// </summary>
    public void WorkStart( int coach_id, int taskValue, bool isCash, bool ad, OnWorkActionResult result )
    {
        int? adId = null;
        if (ad)
        {
            adId = AdId;
        }

        TrainingService.RequestTrainingWorkStart( coach_id, taskValue, isCash, adId, delegate ( MaldivesResult start_result, CoachStatus status )
        {
            int target_id = -1;
            if( start_result.isSuccess )
            {
                this.RefreshCoachStatus( status );
                target_id = status.Coach_ID;
                // Restarted so the alert coroutine includes this coach's new end time.
                this.RegisterNotification();
                MaldivesNotification.Instance.OnTrainingStart();

                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();

                // The tutorial step for this timing runs only for starts where isCash is false.
                if(!isCash)
                {
                    MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(CheckTimingType.SKILLTRAIN);
                    MonoSingleton<OutGameTutorialManager>.instance.StartIndicator(CheckTimingType.SKILLTRAIN);
                    MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(CheckTimingType.SKILLTRAIN);
                }
            }

            if( result != null )
            {
                result( start_result, target_id );
            }
        } );
    }

    /// <summary>
    /// The status is merged first and the alert coroutine restarted after, so the new snapshot sees
    /// the coach out of WORKING and sets no alert for it.
    /// </summary>
    public void WorkCancel( int coach_id, OnWorkActionResult result )
    {
        TrainingService.RequestTrainingWorkCancel( coach_id, ( cancel_result, status ) =>
        {
            int target_id = -1;
            if( cancel_result.isSuccess )
            {
                target_id = status.Coach_ID;

                this.RefreshCoachStatus( status );
                this.RegisterNotification();
            }

            if( result != null )
            {
                result( cancel_result, target_id );
            }
        } );
    }

    public void WorkDone( int coach_id, bool waitForResponse, eWorkDoneType type, OnWorkActionResult result )
    {
        this.isResultTrainingWorkDoneSuccess = false;

        // On a reply without success the stored status is left as it was, and the callback still
        // gets -1.
        TrainingService.RequestTrainingWorkDone( coach_id, type, ( done_result, status, increseSkillPoint ) =>
        {
            int target_id = -1;
            this.isResultTrainingWorkDoneSuccess = true;

            if( done_result.isSuccess )
            {
                this.RefreshCoachStatus( status );
                target_id = status.Coach_ID;

                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();
            }

            if( result != null )
            {
                result( done_result, target_id );
            }
            else
            {
                if( done_result.errorCode == 10060 && 
                    UIPopupManager.instance.CurPopup == null )
                {
                    UIPopupActivity.OnClickAction ok = () =>
                    {
                        WorkDone( coach_id, waitForResponse, type, result );
                    };
                    string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_Error_Title" );
                    string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Client_ErrorCode_10060" );
                    UIPopupUtil.ShowCommonPopup( title, message, true, ok );
                }
            }
        } );
    }

    /// <summary>
    /// A reply whose start and end times are equal is taken as already finished: the local state is
    /// set to Done at once and the badge recomputed.
    /// </summary>
    public void WorkImmediateDone( int coach_id, int taskValue, OnWorkActionResult result )
    {
        TrainingService.RequestTrainingWorkImmediateDone( coach_id, taskValue, ( start_result, status ) =>
        {
            int target_id = -1;
            if( start_result.isSuccess )
            {
                this.RefreshCoachStatus( status );

                if( status.useStartTime == status.useEndTime )
                {
                    // This runs after RefreshCoachStatus, so it overrides whatever TaskState the
                    // reply carried.
                    this._coachStatus[status.Coach_ID].TaskState = eTaskType.Done;
                    this.UpdateNotification();
                }

                target_id = status.Coach_ID;

                // The finished coach no longer needs a timed alert, so the wait is restarted
                // from the remaining working coaches.
                this.RegisterNotification();

                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();

            }

            if( result != null )
            {
                result( start_result, target_id );
            }
        } );
    }

    public void WorkCoachLevelUp( int coach_id, bool waitForResponse, eWorkDoneType type, OnWorkActionResult result )
    {
        TrainingService.RequestTrainingWorkLevelUp( coach_id, type, ( start_result, status ) =>
        {
            int target_id = -1;
            if( start_result.isSuccess )
            {
                this.RefreshCoachStatus( status );
                target_id = status.Coach_ID;

                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();
            }

            if( result != null )
            {
                result( start_result, target_id );
            }
        } );
    }

    /// <summary>
    /// TrainExp and the player's stats are updated before the coach status and the callback, so
    /// both see the new values. changedStat can be null, in which case the stats stay as they were.
    /// </summary>
    public void WorkPurchaseStat( int coach_id, StatType stat_id, OnWorkActionResult result )
    {
        TrainingService.RequestPurchaseStat( coach_id, stat_id, ( purchase_result, changedStat, trainExp, coachStatus ) =>
        {
            int target_id = -1;

            if( purchase_result.isSuccess )
            {
                target_id = coachStatus.Coach_ID;
                this.TrainExp = trainExp;

                if( changedStat != null )
                {
                    PCDataManager.instance.stats.UpdateStat( changedStat );
                    PCDataManager.instance.ApplyBoxerStats();
                }

                this.RefreshCoachStatus( coachStatus );

                AchievementManager.OnTraining();
                AchievementManager.OnAlarm();
                AchievementManager.OnAlways();
            }

            if( result != null )
            {
                result( purchase_result, target_id );
            }
        } );
    }

    /// <summary>
    /// Like WorkPurchaseStat, and also passes the reply's play logs on. Skill-training achievements
    /// are refreshed only when a stat actually changed; the other achievement hooks run on every
    /// success.
    /// </summary>
    public void WorkRelease( int coach_id, eWorkDoneType doneType, OnWorkActionResult result )
    {
        TrainingService.RequestTrainingWorkRelease( coach_id, doneType, ( release_result, playLogList, changedStat, trainExp, status ) =>
        {
            int target_id = -1;

            if( release_result.isSuccess )
            {
                if( changedStat != null )
                {
                    PCDataManager.instance.stats.UpdateStat( changedStat );
                    PCDataManager.instance.ApplyBoxerStats();

                    AchievementManager.OnRefreshSkillTraining();
                    AchievementManager.OnAlarm();
                }

                this.TrainExp = trainExp;

                this.RefreshCoachStatus( status );
                target_id = status.Coach_ID;

                PlayLogManager.instance.RefreshPlayLog( playLogList );

                AchievementManager.OnTraining();
                AchievementManager.OnAlarm();
                AchievementManager.OnAlways();
            }

            if( result != null )
            {
                result( release_result, target_id );
            }
        } );
    }

    #region UserData Refresh

    /// <summary>
    /// Copies the reply into the stored object instead of replacing it, so anyone holding that
    /// object sees the new values, including the alert coroutine's snapshot. A coach not yet known
    /// is added as the reply object itself. Null replies change nothing.
    /// </summary>
    protected void RefreshCoachStatus( CoachStatus status )
    {
        if( status == null )
        {
            return;
        }

        if( _coachStatus.ContainsKey( status.Coach_ID ) )
        {
            CoachStatus current = _coachStatus[status.Coach_ID];
            current.Coach_ID = status.Coach_ID;
            current.CurrentLevel = status.CurrentLevel;
            current.reservedTrainExp = status.reservedTrainExp;
            current.TaskState = status.TaskState;
            current.TaskValue = status.TaskValue;
            current.useEndTime = status.useEndTime;
            current.useStartTime = status.useStartTime;
            current.currentTrainingID = status.currentTrainingID;
        }
        else
        {
            _coachStatus.Add( status.Coach_ID, status );
        }

        UpdateNotification();
    }

    /// <summary>
    /// Only COACH_STAT_WORK maps to WORKING; any other value falls back to Standby.
    /// </summary>
    private eTaskType GetTask( eWorkType type )
    {
        switch( type )
        {
            case eWorkType.COACH_STAT_WORK:
                {
                    return eTaskType.WORKING;
                }
        }
        return eTaskType.Standby;
    }

    /// <summary>
    /// True when every trainable stat of the coach is at max level, and also for a coach with no
    /// trainable stats. The id must be in the coach table, since the result of GetCoach is used
    /// directly.
    /// </summary>
    public bool isTotallyComplete( int coach_id )
    {
        var current = GetCoach( coach_id );

        for( int i = 0; i < current.TrainableStats.Count; i++ )
        {
            var each = current.TrainableStats[i];
            if( MonoSingleton<PCDataManager>.instance.stats[each.Stats_ID].IsMaxLevel() == false )
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Standby plays the coach's default clip, while WORKING and Done both play its wait clip.
    /// Other states and a null coach give an empty name, so SoundPlay does nothing.
    /// </summary>
    public string GetSoundName( Coach coach, eTaskType state )
    {
        var soundName = string.Empty;
        if( coach == null )
        {
            return soundName;
        }

        switch( state )
        {
            case eTaskType.Standby:
                {
                    soundName = coach.DefaultSound;
                    break;
                }
            case eTaskType.WORKING:
                {
                    soundName = coach.WaitSound;
                    break;
                }
            case eTaskType.Done:
                {
                    soundName = coach.WaitSound;
                    break;
                }
        }

        return soundName;
    }

    public void SoundPlay( Coach coach, eTaskType state )
    {
        SoundPlay( GetSoundName( coach, state ) );
    }

    /// <summary>
    /// An empty name returns before anything is stopped, so the current clip keeps playing. Only
    /// the clip this manager last started is stopped, so two coach clips don't overlap.
    /// </summary>
    public void SoundPlay( string soundName )
    { 
        if( string.IsNullOrEmpty( soundName ) )
        {
            return;
        }

        if( AudioController.IsPlaying( _curPlaySoundName ) )
        {
            AudioController.Stop( _curPlaySoundName );
        }

        _curPlaySoundName = soundName;
        AudioController.Play( soundName );
    }

    /// <summary>
    /// Counts trainable stats that are below max level and marked for limit break. None gives
    /// Invalid, all of them gives AllLimit, and some gives Limit. Stats missing from the player's
    /// data are skipped but still count in the total: three stats with one missing and two limited
    /// give Limit.
    /// </summary>
    public eTrainingLimitBreak GetLimitBreakState( Coach coach )
    {
        int limitedCount = 0;
        int level = MonoSingleton<PCDataManager>.instance.level;
        eTrainingLimitBreak retType = eTrainingLimitBreak.Invalid;
        List<TrainableStat> trainableStats = coach.TrainableStats;
        for( int i = 0; i < trainableStats.Count; i++ )
        {
            var item = MonoSingleton<PCDataManager>.instance.stats[trainableStats[i].Stats_ID];
            if( item == null )
            {
                continue;
            }

            if( item.IsMaxLevel() == false && item.IsStatLimitBreak() )
            {
                ++limitedCount;
            }
        }

        if( limitedCount == 0 )
        {
            return retType;
        }

        return limitedCount == coach.TrainableStats.Count ? eTrainingLimitBreak.AllLimit : eTrainingLimitBreak.Limit;
    }

    public bool isRest( int coach_id )
    {
        if( _coachStatus.ContainsKey( coach_id ) )
        {
            return _coachStatus[coach_id].TaskState == eTaskType.Standby;
        }

        return false;
    }

    public bool isWorking( int coach_id )
    {
        if( !_coachStatus.ContainsKey( coach_id ) )
        {
            return false;
        }

        var status = _coachStatus[coach_id].TaskState;

        return status == eTaskType.WORKING;
    }

    public bool isWorkComplete( int coach_id )
    {
        if( !_coachStatus.ContainsKey( coach_id ) )
        {
            return false;
        }

        var status = _coachStatus[coach_id].TaskState;

        return status == eTaskType.Done;
    }

    /// <summary>
    /// True only for a coach in WORKING state whose set end time has passed. End 10:00:00 at
    /// 10:00:05 gives -5 s, so true; a coach already marked Done gives false.
    /// </summary>
    public bool isWorkDone( int coach_id )
    {
        if( !_coachStatus.ContainsKey( coach_id ) )
        {
            return false;
        }

        var coachStatus = _coachStatus[coach_id];

        return coachStatus.TaskState != eTaskType.Standby && 
               coachStatus.useEndTime > DateTime.MinValue && 
               ( coachStatus.useEndTime - Constants.UTCNow ).TotalSeconds < 0f && 
               coachStatus.TaskState == eTaskType.WORKING;
    }

    /// <summary>
    /// Runs once; later calls return as soon as the pool has entries. The coach table must be
    /// loaded first.
    /// </summary>
    private void InitCoachScript()
    {
        if( messagePool.Count > 0 )
        {
            return;
        }

        foreach( KeyValuePair<int, Coach> item in BaseTable<int, CoachItemData, CoachContainer, CoachTable>.Instance.Coaches )
        {
            var stateScripts = new Dictionary<CoachScriptState, string[]>();
            foreach( var state in EnumUtil<CoachScriptState>.Instance.EnumValues )
            {
                int idx = 0;
                List<string> strList = new List<string>();
                for( int i = 0; i < 10; i++ )
                {
                    // The key is made from the coach's ScriptTypeID, the state name and a counter
                    // that starts at 1. ScriptTypeID 3 in REST gives "3_REST_1", "3_REST_2" and so
                    // on.
                    string key = string.Format( "{0}_{1}_{2}", item.Value.ScriptTypeID, state, ++idx );
                    string script = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( key );

                    // Reading stops at the first key the string table reports as "[ERROR]". A
                    // state keeps at most 10 lines and may end up with none.
                    if( string.IsNullOrEmpty( key ) || script.Equals( "[ERROR]" ) )
                    {
                        break;
                    }

                    strList.Add( script );
                }

                stateScripts.Add( state, strList.ToArray() );
            }

            // Coach_ID is the key here, so a coach's lines are found by its id even though they
            // come from its ScriptTypeID.
            messagePool.Add( item.Value.Coach_ID, stateScripts );
        }
    }

    /// <summary>
    /// The checks run in a fixed order: not recruited, then all stats mastered, then limit-break
    /// states, then task state. A coach at limit break shows LIMIT lines even while working. If no
    /// case matches, scriptState keeps its previous value. The coach id must be in messagePool.
    /// </summary>
    public string GetCoachScript( int coach_id )
    {
        var current = GetCoach( coach_id );
        var status = GetCoachStatus( coach_id );

        curScriptMap = messagePool[coach_id];

        // Computed before the status null check, so this also runs for unrecruited coaches.
        eTrainingLimitBreak limitBreakState = GetLimitBreakState( current );

        if( status == null )
        {
            scriptState = CoachScriptState.NOT_EMPLOY;
        }
        else if( isTotallyComplete( status.Coach_ID ) == true )
        {
            scriptState = CoachScriptState.MASTER;
        }
        else if( limitBreakState == eTrainingLimitBreak.Limit )
        {
            scriptState = CoachScriptState.LIMIT;
        }
        else if( limitBreakState == eTrainingLimitBreak.AllLimit )
        {
            scriptState = CoachScriptState.ALL_LIMIT;
        }
        else if( status.TaskState == eTaskType.Standby )
        {
            scriptState = CoachScriptState.REST;
        }
        else if( status.TaskState == eTaskType.WORKING )
        {
            scriptState = CoachScriptState.STAT_WORK;
        }
        else if( status.TaskState == eTaskType.Done )
        {
            scriptState = CoachScriptState.STAT_WORK_DONE;
        }

        string originalSpeech = this.GetCoachSpeech( current, status, scriptState );

        // Wraps the raw line in the speech-bubble colour format; GetCurrentScript returns the line
        // without this wrapping.
        return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format( "Scene_Coach_SpeechBubble_BaseTextColor", originalSpeech);
    }

    /// <summary>
    /// Uses curScriptMap as left by the last GetCoachScript(int) call, so call that for the same
    /// coach first. It changes scriptIdx but not scriptState.
    /// </summary>
    public string GetCoachScript( int coach_id, CoachScriptState state )
    {
        var current = GetCoach( coach_id );
        var status = GetCoachStatus( coach_id );

        return this.GetCoachSpeech( current, status, state );
    }

    public CoachScriptState GetScriptState()
    { 
        return scriptState;
    }

    /// <summary>
    /// Returns the unformatted line from the last pick. The state comes from the last
    /// GetCoachScript(int) call and the index from the last GetCoachSpeech call.
    /// </summary>
    public string GetCurrentScript()
    {
        return curScriptMap[scriptState][scriptIdx];
    }

    string GetCoachSpeech( Coach coach, CoachStatus status, CoachScriptState state )
    {
        var stringArr = curScriptMap[state];

        // The integer form of Random.Range excludes the upper bound, so the index runs from 0 to
        // Length - 1.
        scriptIdx = UnityEngine.Random.Range( 0, stringArr.Length );

        string statDesc = coach.TrainableStats.GetStatsDisplayName();
        switch( state )
        {
            // Each state fills the line's placeholders differently. For example, REST puts the
            // coach's stat names in {0} and TrainingMinTP in {1}, and STAT_WORK puts the name of
            // the stat stored in TaskValue in {0} and the remaining time in {1}.
            case CoachScriptState.LEVEL_WORK:
                {
                    return string.Format( stringArr[scriptIdx], BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRemainTimeString( status.GetRemainTime() ) );
                }
            case CoachScriptState.NOT_EMPLOY:
                {
                    return string.Format( stringArr[scriptIdx], statDesc );
                }
            case CoachScriptState.REST:
                {
                    return string.Format( stringArr[scriptIdx], statDesc, coach.TrainingMinTP );
                }
            case CoachScriptState.STAT_WORK:
                {
                    string statName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetStatName( (StatType) status.TaskValue );
                    return string.Format( stringArr[scriptIdx], statName, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRemainTimeString( status.GetRemainTime() ) );
                }
            case CoachScriptState.STAT_WORK_DONE:
                {
                    string statName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetStatName( (StatType) status.TaskValue );
                    return string.Format( stringArr[scriptIdx], statName );
                }
            case CoachScriptState.POPUP_STAT_WORK_RESULT:
                {
                    // Shows TrainExp as last set by WorkPurchaseStat or WorkRelease.
                    return string.Format( stringArr[scriptIdx], this.TrainExp );
                }
            case CoachScriptState.LIMIT:
            case CoachScriptState.ALL_LIMIT:
                {
                    // Shows the limit-break level of the first limit-broken trainable stat.
                    Evdebex.Stat.StatItem statItem = GetLimitBreakStatItem(coach.TrainableStats);
                    return string.Format(stringArr[scriptIdx], statItem.GetStatLimitBreakLevel());
                }

            case CoachScriptState.LEVEL_WORK_DONE:
            case CoachScriptState.MASTER:
            case CoachScriptState.POPUP_SELECT_STAT:
            case CoachScriptState.POPUP_EMPLOY_RESULT:
                {
                    return stringArr[scriptIdx];
                }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the first trainable stat marked for limit break, in list order, or null. Unlike
    /// GetLimitBreakState, it doesn't skip stats already at max level.
    /// </summary>
    public static StatItem GetLimitBreakStatItem(List<TrainableStat> trainableStats)
    {
        int level = MonoSingleton<PCDataManager>.instance.level;
        for (int i = 0; i < trainableStats.Count; i++)
        {
            var item = MonoSingleton<PCDataManager>.instance.stats[trainableStats[i].Stats_ID];
            if (item == null)
            {
                continue;
            }

            if (item.IsStatLimitBreak())
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets or clears the training badge from the id-0 entry only. Standby counts as available
    /// while currentTrainingID is below the MaxTrainingID of the coach's level; for example, 12
    /// against 15 sets it. WORKING counts once the end time is reached, and Done always counts. A
    /// missing entry or any other state clears it.
    /// </summary>
    private void UpdateNotification()
    {
        bool canWork = false;

        CoachStatus curCoachStatus = this.GetCoachStatus();
        
        if( curCoachStatus != null )
        {
            switch( curCoachStatus.TaskState )
            {
                case eTaskType.Standby:
                    {
                        // The level row is used without a null check, so every level a coach can
                        // have needs a row in this table.
                        SkillTrainingCoachItemData data = BaseTable<int, SkillTrainingCoachItemData, SkillTrainingCoachContainer, SkillTrainingCoachTable>.Instance.Get( curCoachStatus.CurrentLevel );
                        canWork = ( curCoachStatus.currentTrainingID < data.MaxTrainingID );
                        break;
                    }
                case eTaskType.WORKING:
                    {
                        canWork = ( Constants.UTCNow >= curCoachStatus.useEndTime );
                        break;
                    }
                case eTaskType.Done:
                    {
                        canWork = true;
                        break;
                    }
            }
        }

        if( canWork )
        {
            NotificationExtension.SetTraining();
        }
        else
        {
            NotificationExtension.ResetTraining();
        }
    }

    /// <summary>
    /// Needs the ad row and a loaded ad. With no numeric condition that is enough; otherwise the
    /// current training item's UseTime must be at least the condition, so a condition of 3600
    /// passes a UseTime of 7200 but not 1800.
    /// </summary>
    public bool IsAdReady()
    {
        if (!IsAdValid || !MonoSingleton<AdManager>.instance.IsReady(AdId))
        {
            return false;
        }

        if (!AdCondition.HasValue)
        {
            return true;
        }

        SkillTrainingItemData trainingItemData = GetTrainingItem();
        return trainingItemData != null && trainingItemData.UseTime >= AdCondition.Value;
    }
    #endregion
}
