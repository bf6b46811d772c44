/*
 * Records a fighting match as a list of timed ReplayEvent actions and plays such a list back by
 * firing each stored event once the round clock reaches its time. Recording starts with
 * OnStartRecord, which sets the Record state only for match types listed in _possibleGameType;
 * from then on AddEventListener appends one event per reported action. Playback loads a
 * ReplayVideo either from a URL through a download coroutine or directly, then assigns player and
 * enemy profiles and hands the events to the sync system before switching to ReplayWaitMode.
 * OnStartReplay then sets the Replay state, and Update advances currentFrame. The OnSync methods
 * raise or clear a pause flag that holds event firing while mega punches and other scenes play. A
 * separate report flow runs CheckCrackUserReport, then a popup, then CrackUserReport; it shares
 * _currentLogItem and _resumeCount.
 */
using MatchType = Evdebex.MatchRound.MatchType;
using UnityEngine;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.Replay;
using Evdebex.Clan;
using TelteRex;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;

public class ReplayManager : MonoSingleton<ReplayManager>
{
    public static readonly string BinaryExtension = ".replay";
    public static readonly string TextExtension   = ".replayjson";
    
    private static readonly string AutoSaveKeyName = "Replay/AutoSave";
    private static readonly string InputPathKeyName = "Replay/InputPath";
    private static readonly string OutputPathKeyName = "Replay/OutputPath";

    private enum ePopupType { SERVER_LOAD_FAILED, SERVER_REPORT_SUCCESS, SERVER_REPORT_FAILED, CLIENT_REPORT_ERROR, CLIENT_REPORT_GUIDE }

    /// <summary>
    /// Tolerance used by isEqual, so an event fires when its time is at most this many seconds
    /// later than the round clock.
    /// </summary>
    [SerializeField] private float _epsilon = 0.1654f;
    [SerializeField] private float _hitBeginTime = 0.4f;
    /// <summary>
    /// Match types for which recording is allowed; IsRecordable treats a null array as no
    /// recordable types.
    /// </summary>
    [SerializeField] private MatchType[] _possibleGameType;
    [SerializeField] private ReplaySyncSystem _replaySystem;
    [SerializeField] private ReplayCommand _replayCommand;

    private ReplayVideo _currentRecord            = new ReplayVideo();
    private ReplayVideo _currentReplay            = new ReplayVideo();
    private MatchLogItem _currentLogItem          = new MatchLogItem();
    private int _currentFrame                     = 0;
    /// <summary>
    /// Event index used by IsLastEventDown as the base for its look-ahead at the following event.
    /// </summary>
    private int _megapunchFrame                   = 0;   
    /// <summary>
    /// Value passed to GameManager.Resume when any replay popup closes; only CheckCrackUserReport
    /// changes it, so other popups reuse the last stored value.
    /// </summary>
    private bool _resumeCount                     = true;
    private bool _updatePause                     = false;
    private bool _isEndGame                       = false;

    public static bool AutoSave
    {
        get { return false; }
        set { return; }
    }

    public static string InputPath
    {
        get { return string.Empty; }
        set { return; }
    }

    public static string OutputPath
    {
        get { return string.Empty; }
        set { return; }
    }

    public bool isEndGame
    {
        get { return _isEndGame; }
        set { _isEndGame = value; }
    }

    public GameType PreGameType
    {
        get;
        set;
    }

    public static bool isCaptureMode
    {
        get;
        set;
    }
    
    public int currentFrame
    {
        get { return _currentFrame; }
        set { _currentFrame = value; }
    }

    public int megapunchFrame
    {
        get { return _megapunchFrame; }
        set { _megapunchFrame = value; }
    }

    /// <summary>
    /// Time of the event at currentFrame-1, which is the one Update fired most recently; Update
    /// feeds it back to GameTime while paused.
    /// </summary>
    private float currentFireTime
    {
        get { return currentReplayList.Count > currentFrame-1 ? currentReplayList[currentFrame-1].FireTime : 0f; }
    }

    public int currentAccessTime
    {
        get;
        set;
    }

    private eVideoState currentVideoState
    {
        get;
        set;
    }

    public MatchLogItem currentLogItem
    {
        get { return _currentLogItem; }
    }

    /// <summary>
    /// Null when there is no loaded replay or it has no action list, so callers that index it
    /// expect a replay to have been set.
    /// </summary>
    public List<ReplayEvent> currentReplayList
    {
        get { return _currentReplay != null && _currentReplay.ActionList != null ? _currentReplay.ActionList : null; }
    }

    public List<ReplayEvent> currentRecordList
    {
        get { return _currentRecord != null && _currentRecord.ActionList != null ? _currentRecord.ActionList : null; }
    }

    public ReplayVideo currentRecord
    {
        get { return _currentRecord != null ? _currentRecord : null; }
        private set { _currentRecord = value; }
    }

    public bool recording
    {
        get { return currentVideoState == eVideoState.Record; }
    }

    public bool replaying
    {
        get { return currentVideoState == eVideoState.Replay; }
    }

    /// <summary>
    /// Pause is true while either fighter plays a mega punch without an active super armor skill,
    /// even when the flag is false. The setter only writes the flag, so assigning false cannot end
    /// a pause caused by a mega punch.
    /// </summary>
    public bool updatePause
    {
        get { return GameManager.player.isPlayingMegaPunch && !GameManager.player.superArmorSkill.active ||
                     GameManager.enemy.isPlayingMegaPunch && !GameManager.enemy.superArmorSkill.active ||
                     _updatePause; }
        set { _updatePause = value; }
    }

    public float hitBeginTime
    {
        get { return _hitBeginTime; }
    }
    #region Unity Functions

    /// <summary>
    /// Resets counters and the state to None, then calls Initialize on the sync system and command;
    /// OnReset later calls their OnReset instead.
    /// </summary>
    public override void Init()
    {
        base.Init();

        currentAccessTime   = 0;
        currentVideoState   = eVideoState.None;
        currentFrame        = 0;
        megapunchFrame      = 0;
        updatePause         = false;

        if (_replaySystem != null) _replaySystem.Initialize();
        if (_replayCommand != null) _replayCommand.Initialize();
    }

    public override void OnReset()
    {
        if (_replaySystem != null) _replaySystem.OnReset();
        if (_replayCommand != null) _replayCommand.OnReset();
    }

    public void Update()
    {
        // Once the down count reaches 10 during a replay, playback continues even while
        // GameManager.rounding is false, so events recorded during a knockdown still fire.
        bool downTimeOver = MonoSingleton<GameManager>.instance.downCount >= 10f && replaying;
        if(!downTimeOver && (!GameManager.rounding || !replaying)) return;
        // The end of the list ends playback for this pass; currentFrame is never wrapped or reset
        // here.
        if(currentFrame >= currentReplayList.Count) return;

        if(updatePause)
        {
            // While paused no event fires, and the time of the last fired event is handed to
            // GameTime.ContorlRoundTime.
            GameTime.ContorlRoundTime(currentFireTime);
            return;
        }

        ReplayEvent e = currentReplayList[currentFrame];

        // At most one event fires per Update call. Example: FireTime 12.10 and round time 11.95
        // gives 11.95 + 0.1654 = 12.1154, so the event fires. Several overdue events fire on
        // consecutive frames.
        if (isEqual(e.FireTime, GameTime.totalRoundTime))
        {
            OnCallFunction(e);
            currentFrame++;
        }
    }       

    #endregion

    #region Play Functions

    /// <summary>
    /// StopAllCoroutines also cancels a download started by LoadReplay(string), since that
    /// coroutine runs on this behaviour.
    /// </summary>
    public void OnEndReplay()
    {
        currentVideoState = eVideoState.None;
        currentAccessTime = 0; 
        updatePause = false;
        isCaptureMode =false;
        PreGameType = GameType.Invalid;
        SequenceManager.Reset();
        base.StopAllCoroutines();
    }

    public void OnStartReplay(MatchType matchType)
    {
        // The match type is set before OnReset so that the sync system and command reset against
        // the new match.
        MonoSingleton<GameManager>.instance.SetMatchType(matchType);
        currentVideoState   = eVideoState.Replay;
        currentAccessTime   = 0;
        currentFrame        = 0;
        megapunchFrame      = 0;
        updatePause         = false;
        _isEndGame          = false;
        OnReset();
    }

    #endregion

    #region Record Functions

    /// <summary>
    /// Reuses the current record object, clearing its action list, and then writes the actor
    /// profiles into it.
    /// </summary>
    public void OnStartRecord()
    {
        OnStartRecord(currentRecord);
        WriteUserProfile();
    }

    public void OnStartRecord(ReplayVideo newRecord)
    {
        // A null argument keeps the previous record as it is, including its old events; only the
        // state and access time are reset.
        if (newRecord != null)
        {
            currentRecord = newRecord;
            if (currentRecord.ActionList != null)
            {
                currentRecord.ActionList.Clear();
            }
            else
            {
                currentRecord.ActionList = new List<ReplayEvent>();
            }
        }

        // Match types not in _possibleGameType leave the state at None, so AddEventListener drops
        // every event.
        currentVideoState = IsRecordable(MonoSingleton<GameManager>.instance.matchType) ? eVideoState.Record : eVideoState.None;
        currentAccessTime = 0;
    }

    public void OnStopRecord()
    {
        // Leaving the Record state here makes AddEventListener ignore later actions.
        currentVideoState = eVideoState.None;
        bool save = AutoSave == true;

        if(save)
        {
            string path = null;
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(OutputPath, GetFileName(currentRecord));
            }
            ReplayVideo.SaveReplayFile(path, currentRecord);
        }
    }

    public static bool IsBinary(string path)
    {
        // A path with no extension throws instead of returning false; the comparison ignores case,
        // so "x.REPLAY" counts as binary.
        if(!Path.HasExtension(path)) throw new NullReferenceException("no extension");

        string extension = Path.GetExtension(path);

        return extension.Equals(BinaryExtension, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Builds "&lt;yyyy-MM-dd HH-mm-ss&gt; &lt;name1&gt; vs &lt;name2&gt;.replay" with hyphens
    /// between the time parts. An empty UserName falls back to the member index, for example "…
    /// nickA vs 42.replay", and a null replay or player gives "unknown".
    /// </summary>
    public static string GetFileName(ReplayVideo replay)
    {
        string nickname1 = "unknown";
        string nickname2 = "unknown";
        if (replay != null)
        {
            if (replay.Player1 != null)
            {
                nickname1 = replay.Player1.UserName;
                if (string.IsNullOrEmpty(nickname1)) nickname1 = string.Format("{0}", replay.Player1.MemberIdx);
            }

            if (replay.Player2 != null)
            {
                nickname2 = replay.Player2.UserName;
                if (string.IsNullOrEmpty(nickname2)) nickname2 = string.Format("{0}", replay.Player2.MemberIdx);
            }
        }

        string date = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

        return string.Format("{0} {1} vs {2}{3}", date, nickname1, nickname2, BinaryExtension);
    }
    public void OnCallFunction(ReplayEvent eventData)
    {
        if (_replayCommand != null)
        {
            _replayCommand.OnCallFunction(eventData);
        }

    }

#endregion

    #region Load Functions

    /// <summary>
    /// Stores the log item so that a later report uses its target, match and mode, then starts the
    /// download from its Replay_Url; a null item does nothing.
    /// </summary>
    public void LoadReplayData(MatchLogItem logItem, ReplayService.OnRequestReplay resultCallback = null)
    {
        if (logItem == null)
        {
            return;
        }

        this._currentLogItem = logItem;

        LoadReplay(logItem.Replay_Url, resultCallback);
    }

    /// <summary>
    /// Copies the clan battle's match index, mode and reported flag into the existing log item,
    /// which CrackUserReport and CheckCrackUserReport read later; other log item fields keep their
    /// previous values.
    /// </summary>
    public void LoadReplayData(ClanWarBattleInfo clanInfo, eModeType type, ReplayService.OnRequestReplay resultCallback)
    {
        if (clanInfo == null)
        {
            return;
        }

        _currentLogItem.MATCH_SN     = clanInfo.MatchIdx;
        _currentLogItem.MODE_TYPE    = type;
        _currentLogItem.IS_REPORTED  = clanInfo.IsReported;
    }

    /// <summary>
    /// Coroutine that downloads the replay text with WWW and parses it as JSON. On a WWW error the
    /// result is a client error, the error text goes to Crashlytics and the callback receives a
    /// null video. The callback runs inside the using block, before the request is disposed.
    /// </summary>
    public static IEnumerator LoadReplayDataByAWS(string request_s3_url, ReplayService.OnRequestReplay callback)
    {
        using (WWW www = new WWW(request_s3_url))
        {
            yield return www;

            MaldivesResult result = null;
            ReplayVideo videoTape = null;
            if (string.IsNullOrEmpty(www.error) == true)
            {
                string nicknameHint = null;
                //문자변환
                videoTape = ReplayVideo.LoadReplayJson(www.text, ref nicknameHint);
                result = MaldivesResult.CreateSuccess();
            }
            else
            {
                result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, 0);
                Fabric.Crashlytics.Crashlytics.RecordCustomException("Load Replay Data (AWS)", www.error, string.Empty);
            }
            
            if (callback != null) callback(result, videoTape);
        }
    }

    /// <summary>
    /// Internal handling runs first: on success the replay, profiles and events are set and the
    /// game moves to ReplayWaitMode; on failure a load-failed popup is shown. The caller's callback
    /// then receives the same result in both cases.
    /// </summary>
    private void LoadReplay(string request_s3_url, ReplayService.OnRequestReplay resultCallback = null)
    {
        PreGameType = MonoSingleton<GameManager>.instance.curGameMode.ModeId; //요건 앱 장비나 이런곳에서 올경우 이전 게임 모드로 다시가려면 변수로 뺴놔야 함 

        StartCoroutine(LoadReplayDataByAWS(request_s3_url, (result, videoTape) => 
        {
            if(result.isSuccess)
            {
                _currentReplay = videoTape;
                SetUserData(videoTape);
                SetEventData(videoTape.ActionList);
                
                // 리플레이 게임 모드 시작
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ReplayWaitMode);
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
                LogManager.instance.UserAction(LogBase.ActionName.REPLAY_VIEW_SUCCESS);
            }
            else
            {
                LogManager.instance.UserAction(LogBase.ActionName.REPLAY_VIEW_FAIL);
                CheckShowPopup(ePopupType.SERVER_LOAD_FAILED);
            }

            // 리플레이 요청 결과 콜백
            if (resultCallback != null)
            {
                resultCallback(result, videoTape); 
            }

        }));
    }

    /// <summary>
    /// SetUserData must run before InitCharacter, because InitCharacter reads the profiles that
    /// SetUserData assigns to NewReplayManager.
    /// </summary>
    public void SetReplay(ReplayVideo replay)
    {
        _currentReplay = replay;                                            // 리플레이 비디오 설정
        
        SetUserData(replay);                                                // 리플레이 비디오 선수 정보 설정 (플레이어 / 에너미)
        SetEventData(replay.ActionList);                                    // 리플레이 비디오 이벤트 정보 설정
        
        ReplayService.InitCharacter(GameManager.player, MonoSingleton<NewReplayManager>.instance.playerProfile);
        ReplayService.InitCharacter(GameManager.enemy, MonoSingleton<NewReplayManager>.instance.enemyProfile);
    }

    /// <summary>
    /// PreGameType stays Invalid when GameManager is missing or has no current mode, so a caller
    /// returning to the earlier mode can detect that case.
    /// </summary>
    public void LoadReplay(ReplayVideo videoTape)
    {
        PreGameType = GameType.Invalid;
        if (MonoSingleton<GameManager>.available)
        {
            // 처음 게임 시작시에는 curGameMode가 초기화되어 있지 않아 
            // PreGameType이 설정되지 않는 경우가 있다(리플레이 후 튜토리얼로 넘어갈때 에러)
            GameMode gameMode = MonoSingleton<GameManager>.instance.curGameMode;
            if (gameMode != null)
            {
                PreGameType = gameMode.ModeId;
            }
        }

        SetReplay(videoTape);                                                   // 리플레이 비디오 설정
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ReplayWaitMode);
    }
        
    /// <summary>
    /// Sends the report for the stored target member, match and mode. On success the server's
    /// remaining report count replaces the local count, and IS_REPORTED makes later
    /// CheckCrackUserReport calls show the impossible popup.
    /// </summary>
    private void CrackUserReport()
    {
        if (_currentLogItem == null)
        {
            return;
        }
        
        MonoSingleton<ReplayService>.instance.ReportCrackUser(_currentLogItem.TARGET_MEMBER_IDX, _currentLogItem.MATCH_SN, _currentLogItem.MODE_TYPE, (result, reportCount) =>
        {
            if (result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.CrackerReportCount = reportCount;
                _currentLogItem.IS_REPORTED = true;
                CheckShowPopup(ePopupType.SERVER_REPORT_SUCCESS);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    /// <summary>
    /// The current profiles are backed up before being overwritten. When Player2 is the local user,
    /// Player2 is shown as the player and Player1 as the enemy; otherwise Player1 is the player.
    /// </summary>
    private void SetUserData(ReplayVideo replayVideo)
    {
        ReplayService.BackUpUserProfile();
      

        bool is_myself = MonoSingleton<PCDataManager>.instance.IsMyself(replayVideo.Player2.MemberIdx);
        if (is_myself)
        {
            MonoSingleton<NewReplayManager>.instance.playerProfile = replayVideo.Player2;
            MonoSingleton<NewReplayManager>.instance.enemyProfile  = replayVideo.Player1;
        }
        else
        {
            MonoSingleton<NewReplayManager>.instance.playerProfile = replayVideo.Player1;
            MonoSingleton<NewReplayManager>.instance.enemyProfile  = replayVideo.Player2;
        }
    }

    private void SetEventData(List<ReplayEvent> eventList)
    {
        if (_replaySystem != null) _replaySystem.InitLoadData(eventList);
    }

    #endregion

    #region Core Functions

    /// <summary>
    /// Mega punch results always count. Other events count only when they are still queued in the
    /// sync events of the character whose member index is the event's ActionPlayer.
    /// </summary>
    public bool CheckEventException(ReplayEvent eventData, AttackResultType type)
    {
        if (type.Equals( AttackResultType.MegaPunch ))
        {
            return true;
        }

        Queue<ReplayEvent> queue = _replaySystem.GetSyncEvents(GetCharacter(eventData.ActionPlayer));

        if (queue == null || queue.Count == 0)
        {
            return false;
        }

        return queue.Contains(eventData);
    }

    /// <summary>
    /// Already-reported or absent log items go straight to the impossible popup. Otherwise
    /// resumeCount is stored for the popup's close action, and a count of zero or less shows the
    /// no-chance popup instead of the guide, whose confirm sends the report.
    /// </summary>
    public void CheckCrackUserReport(bool resumeCount = true)
    {
        if (_currentLogItem == null || _currentLogItem.IS_REPORTED)
        {
            CheckShowPopup(ePopupType.SERVER_REPORT_FAILED);
        }
        else
        {
            _resumeCount = resumeCount;

            if (MonoSingleton<PCDataManager>.instance.CrackerReportCount <= 0)
            {
                CheckShowPopup(ePopupType.CLIENT_REPORT_ERROR);
            }
            else
            {
                CheckShowPopup(ePopupType.CLIENT_REPORT_GUIDE);
            }
        }
    }

    /// <summary>
    /// The player profile is rebuilt from current data, while the enemy profile must already be
    /// set; if either is null the record gets no actors.
    /// </summary>
    public void WriteUserProfile()
    {
        MonoSingleton<NewReplayManager>.instance.playerProfile = ReplayService.MakePlayerProfile();
        if (MonoSingleton<NewReplayManager>.instance.playerProfile == null || MonoSingleton<NewReplayManager>.instance.enemyProfile == null)
            return;
        currentRecord.WriteActor(MonoSingleton<NewReplayManager>.instance.playerProfile, MonoSingleton<NewReplayManager>.instance.enemyProfile);
    }

    /// <summary>
    /// Events are kept only while recording. Each stores the member index for the player or enemy
    /// side, the action and parameter, and a time chosen by GetDeltaTime.
    /// </summary>
    public void AddEventListener(Character character, ACTION_TYPE action_type, string action_param = "")
    {
        if(!recording || character == null) return;

        bool isPlayer = GameManager.IsPlayer(character);
        long memberIdx = ReplayService.GetMemberIdx(isPlayer);
        float delta = GetDeltaTime(character, action_type);

        currentRecord.Record(new ReplayEvent(memberIdx, action_type, action_param, delta));
    }

    /// <summary>
    /// 팝업 종류에 따른 처리를 하는 함수
    /// </summary>
    /// <param name="popupType">팝업 종류</param>
    private void CheckShowPopup(ePopupType popupType)
    {
        switch (popupType)
        {
            case ePopupType.CLIENT_REPORT_ERROR:
                ShowCommonPopup("Popup_ReplayNotifyChanceZero_Title", "Popup_ReplayNotifyChanceZero_Desc");
                break;
            case ePopupType.CLIENT_REPORT_GUIDE:
                ShowReportPopup("Popup_ReplayNotifyGuide_Title", "Popup_ReplayNotifyGuide_Desc");
                break;
            case ePopupType.SERVER_LOAD_FAILED:
                ShowCommonPopup("Popup_NoneReplayInfo_Title", "Popup_NoneReplayInfo_Desc");
                break;
            case ePopupType.SERVER_REPORT_FAILED:
                ShowCommonPopup("Popup_ReplayNotifyImpossible_Title", "Popup_ReplayNotifyImpossible_Desc");
                break;
            case ePopupType.SERVER_REPORT_SUCCESS:
                ShowCommonPopup("Popup_ReplayNotifyReceipt_Title", "Popup_ReplayNotifyReceipt_Desc");
                break;
        }
    }

    /// <summary>
    /// 신고 팝업 보여주는 함수
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    private void ShowReportPopup(string title, string message)
    {
        // The confirm action sends the report; the other action resumes the game with
        // _resumeCount.
        UIPopupUtil.ShowCrackerReportPopup(Evdebex.StringTable.StringTable.Instance.GetItem(title), Evdebex.StringTable.StringTable.Instance.GetItem(message),
            () =>
            {
                CrackUserReport();
            },
            () =>
            {
                MonoSingleton<GameManager>.instance.Resume(_resumeCount);
            });
    }

    /// <summary>
    /// 공용 팝업 보여주는 함수
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    private void ShowCommonPopup(string title, string message)
    {
        UIPopupUtil.ShowCommonPopup(Evdebex.StringTable.StringTable.Instance.GetItem(title), Evdebex.StringTable.StringTable.Instance.GetItem(message), true, () =>
        {
            MonoSingleton<GameManager>.instance.Resume(_resumeCount);
        });
    }
    #endregion

    #region Helper Functions

    /// <summary>
    /// Most actions store the round time. BEGIN_COUNT_DOWN stores the down count instead, and
    /// WAKE_UP_COMPLETED stores 0 after a clean KO or RecoveryTime + 3 otherwise, so those values
    /// are not round timestamps.
    /// </summary>
    private float GetDeltaTime(Character character, ACTION_TYPE action_type)
    {
        float deltaTime = GameTime.totalRoundTime;

        switch (action_type)
        {
            case ACTION_TYPE.BEGIN_COUNT_DOWN:
                deltaTime = MonoSingleton<GameManager>.instance.downCount;
                break;
            case ACTION_TYPE.WAKE_UP_COMPLETED:
                deltaTime = MonoSingleton<GameManager>.instance.isCleanKO ? 0f : Constants.DownRecovery.RecoveryTime + 3f;
                break;
        }

        return deltaTime;
    }

    /// <summary>
    /// currentAccessTime indexes the replay speed table; an index past its end gives normal speed.
    /// Example: with three entries, index 3 returns 1.
    /// </summary>
    public float GetGameSpeed()
    {
        return currentAccessTime < MonoSingleton<Constants>.instance._replayGameSpeed.Length ? MonoSingleton<Constants>.instance._replayGameSpeed[currentAccessTime] : 1f;
    }

    public float GetShowSpeed()
    {
        return currentAccessTime < MonoSingleton<Constants>.instance._replayShowSpeed.Length ? MonoSingleton<Constants>.instance._replayShowSpeed[currentAccessTime] : 1f;
    }

    public void HitAttackEvade(Character character)
    {
        _replaySystem.HitAttackEvade(character);
    }

    /// <summary>
    /// The sync system supplies the recorded attack result for this character and its opponent, and
    /// GameManager applies it instead of computing a new one.
    /// </summary>
    public void HitAttackResult(Character character)
    {
        Character opponent = GameManager.GetOpponent(character);
        AttackResult attack = _replaySystem.HitAttackResult(character, opponent);

        MonoSingleton<GameManager>.instance.FakeAttackResult(character, opponent, attack);
    }

    /// <summary>
    /// Only the player profile's member index maps to GameManager.player; any other index,
    /// including unknown ones, maps to the enemy.
    /// </summary>
    public Character GetCharacter(long memberIdx)
    {
        return memberIdx == MonoSingleton<NewReplayManager>.instance.playerProfile.MemberIdx ? GameManager.player : GameManager.enemy;
    }

    public bool IsAttackResult(Character character)
    {
        return _replaySystem.GetSyncEvents(character).Count > 0;
    }

    #endregion

    #region Sync Functions

    private bool isGameTypePossible()
    {
        MatchType matchType = MonoSingleton<GameManager>.instance.matchType;
        for (int index = 0; index < _possibleGameType.Length; ++index)
        {
            if (matchType == _possibleGameType[index])
            { 
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search of _possibleGameType for the given match type.
    /// </summary>
    private bool IsRecordable(MatchType type)
    {
        if(_possibleGameType != null)
        {
            foreach(MatchType value in _possibleGameType)
            {
                if(type == value)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Float형 데이터 비교해주는 메소드(반올림 오류 방지)<br/>
    /// 비정밀 함수
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private bool isEqual(float x, float y)
    {
        return x <= y + _epsilon;
    }
 
    /// <summary>
    /// False while the character still has pending sync events. Otherwise the check looks one event
    /// past megapunchFrame for HALF_BONUS; for example, megapunchFrame 7 checks index 8 and returns
    /// false if the list holds 8 or fewer events.
    /// </summary>
    public bool IsLastEventDown(Character character)
    { 
        if (_replaySystem == null || _replaySystem.GetSyncEvents(character).Count > 0)
        { 
            return false;
        }

        int lastIndex = megapunchFrame + 1; 
        if (currentReplayList.Count <= lastIndex)
        { 
            return false;
        }

        return currentReplayList[lastIndex].ActionType == ACTION_TYPE.HALF_BONUS;
    }
     
    /// <summary>
    /// Each sync handler clears the pause flag before forwarding, so Update can resume firing
    /// events after the synced scene.
    /// </summary>
    public void OnSyncDownEvent()
    {
        updatePause = false;

        if (_replaySystem != null) _replaySystem.OnSyncDownEvent();
    }

    public void OnSyncBreakTime()
    {
        updatePause = false;

        if (_replaySystem != null) _replaySystem.OnSyncBreakTime();
    }

    public void OnSyncGameResult()
    {
        updatePause = false;

        if (_replaySystem != null) _replaySystem.OnSyncGameResult();
    }
    
    public void OnSyncRoundEnd()
    {
        updatePause = false;

        if (_replaySystem != null) _replaySystem.OnSyncRoundEnd();
    }
     
    /// <summary>
    /// Sets the flag that stops Update from firing events until a later sync handler clears it;
    /// OnSyncMegaPunchEnd does not clear it.
    /// </summary>
    public void OnSyncMegaPunch()
    {
        updatePause = true;

        if (_replaySystem != null) _replaySystem.OnSyncMegaPunch();
    }

    public void OnSyncMegaPunchEnd()
    {
        if (_replaySystem != null) _replaySystem.OnSyncMegaPunchEnd();
    }

    public void OnWakeUpEffect(bool isPlayer)
    {
        if (_replaySystem != null)
        {
            _replaySystem.OnWakeUpEffect(isPlayer);
        }
    }
    #endregion
}
