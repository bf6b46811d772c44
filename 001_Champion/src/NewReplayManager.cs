/*
 * Runs the replay lifecycle for both recording and viewing. During a match, StartRecording opens
 * an event list that Record and the edit helpers change, and StopRecording compresses that list
 * into replayData's records. For viewing, a replay is either downloaded from a URL or passed in
 * directly. It is turned around when the local user is stored as the enemy, and the game then
 * switches to replay-wait mode after noting the previous mode. When a replay ends, popups let the
 * user report the opponent named in the loaded match log item, and the result either resumes
 * replay mode or confirms the report.
 */
using MatchBot = Evdebex.MatchBot;
using Evdebex;
using Evdebex.NewReplay;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fabric.Crashlytics;
using Evdebex.MatchRound;

public class NewReplayManager : MonoSingleton<NewReplayManager>
{
    public static readonly string BinaryExtension = ".newreplay";

    private static readonly string AutoSaveKeyName = "Replay/AutoSave";
    private static readonly string InputPathKeyName = "Replay/InputPath";
    private static readonly string OutputPathKeyName = "Replay/OutputPath";

    /// <summary>
    /// Set by the static Init from the server response; when it is false, StopRecording discards
    /// replayData after building it.
    /// </summary>
    public static bool isEnabled
    {
        get;
        private set;
    }

    public static bool isCaptureMode;

    #region params
    public static bool AutoSave
    {
        get { return false; }
        set { }
    }

    public static string InputPath
    {
        get { return string.Empty; }
        set { }
    }

    public static string OutputPath
    {
        get { return string.Empty; }
        set { }
    }
    #endregion

    public GameType PreGameType
    {
        get;
        private set;
    }

    #region fields
    public MatchBot.MatchUserProfile playerProfile;
    public MatchBot.MatchUserProfile enemyProfile;
    public NewReplayData replayData;

    /// <summary>
    /// Created by StartRecording. Record and RemoveLastRecordOfType change it only while
    /// isRecording is true.
    /// </summary>
    private List<Champion.NewReplay.NewReplayEvent> events;
    private bool isRecording;

    /// <summary>
    /// Starts as an empty item. LoadReplayData replaces it with the match whose replay is being
    /// viewed, and CrackUserReport reports against it.
    /// </summary>
    private MatchLogItem _currentLogItem = new MatchLogItem();
    #endregion

    public static void Init(JsonData ack)
    {
        // Recording is on by default and is turned off only when the response carries REPLAY_SAVE
        // as false.
        isEnabled = true;
        if (ack.ContainsKey("REPLAY_SAVE"))
        {
            isEnabled = (bool)ack["REPLAY_SAVE"];
        }
    }

    public override void Init()
    {
        base.Init();

        currentAccessTime = 0;
    }

    public override void OnReset()
    {
    }

    public void OnEndReplay()
    {
        // Resets the speed index that GetGameSpeed and GetShowSpeed read, and leaves capture mode.
        currentAccessTime = 0;
        isCaptureMode = false;
    }

    private int m_currentAccessTime;
    public int currentAccessTime
    {
        get { return m_currentAccessTime; }
        set { m_currentAccessTime = value; }
    }

    private enum ePopupType
    {
        SERVER_LOAD_FAILED,
        SERVER_REPORT_SUCCESS,
        SERVER_REPORT_FAILED,
        CLIENT_REPORT_ERROR,
        CLIENT_REPORT_GUIDE,
    }

    public float GetGameSpeed()
    {
        // currentAccessTime indexes the Constants speed table, and an index at or past its length
        // falls back to normal speed; for example, a 3-entry table with index 3 returns 1.0.
        if (Constants.instance._replayGameSpeed.Length <= currentAccessTime)
            return 1.0f;
        return Constants.instance._replayGameSpeed[currentAccessTime];
    }

    public float GetShowSpeed()
    {
        if (Constants.instance._replayShowSpeed.Length <= currentAccessTime)
            return 1.0f;
        return Constants.instance._replayShowSpeed[currentAccessTime];
    }

    public void SetStageIntro(string sequenceName)
    {
        // The intro setters do nothing when no replay is being recorded or loaded.
        if (this.replayData == null)
            return;
        this.replayData.stageIntroSequenceName = sequenceName;
    }

    public void SetIntroRinggirlName(string sequenceName)
    {
        if (this.replayData == null)
            return;
        this.replayData.introRinggirlName = sequenceName;
    }

    public void SetIntroPlayerName(string sequenceName)
    {
        if (this.replayData == null)
            return;
        this.replayData.introPlayerName = sequenceName;
    }

    public void SetIntroNpcName(string sequenceName)
    {
        if (this.replayData == null)
            return;
        this.replayData.introNpcName = sequenceName;
    }

    public void Record(Champion.NewReplay.NewReplayEvent e)
    {
        // Events that arrive outside StartRecording and StopRecording are dropped without notice.
        if (!isRecording)
            return;

        events.Add(e);
    }

    public void RemoveLastRecordOfType(Champion.NewReplay.NewReplayEventType type)
    {
        if (!isRecording)
            return;

        // Searches from the end and removes only the newest event whose record type matches; the
        // type is read by building each event's record.
        for (int i = events.Count - 1; i >= 0; i--)
        {
            if (events[i].ToRecord().type == (int)type)
            {
                events.RemoveAt(i);
                break;
            }
        }
    }

    public void ChangeLastSequenceResume(bool resume)
    {
        // Unlike Record, this checks only that a list exists, not isRecording; the event found by
        // the PlaySequence type is cast to NewReplayEventPlaySequence.
        if (events == null)
            return;

        for (int i = events.Count - 1; i >= 0; i--)
        {
            if (events[i].ToRecord().type == (int)Champion.NewReplay.NewReplayEventType.PlaySequence)
            {
                (events[i] as Champion.NewReplay.NewReplayEventPlaySequence).resume = resume;
                break;
            }
        }
    }

    public void StartRecording(MatchBot.MatchUserProfile playerProfile, MatchBot.MatchUserProfile enemyProfile, string backgroundName)
    {
        // Each call starts a new replay and a new event list, discarding anything recorded before.
        this.replayData = new NewReplayData(playerProfile, enemyProfile, backgroundName);
        this.events = new List<Champion.NewReplay.NewReplayEvent>();

        this.isRecording = true;
    }

    public void StopRecording()
    {
        // Requires an earlier StartRecording, because replayData and events are used here without
        // null checks.
        this.isRecording = false;

        this.replayData.records = ConvertAndCompressRecords(this.events);

        SaveReplay();

        if (isEnabled == false)
        {
            this.replayData = null;    
        }
    }

    public void SaveReplay()
    {
        if (AutoSave == false)
            return;
    }

    public static string GetFileName(NewReplayData replay)
    {
        // Each name falls back to the member index when it is empty, and stays "unknown" when the
        // replay or that profile is null.
        string player0 = "unknown";
        string player1 = "unknown";

        if (replay != null)
        {
            if (replay.playerProfile != null)
            {
                player0 = replay.playerProfile.UserName;
                if (string.IsNullOrEmpty(player0))
                {
                    player0 = string.Format("{0}", replay.playerProfile.MemberIdx);
                }
            }

            if (replay.enemyProfile != null)
            {
                player1 = replay.enemyProfile.UserName;
                if (string.IsNullOrEmpty(player1))
                {
                    player1 = string.Format("{0}", replay.enemyProfile.MemberIdx);
                }
            }

        }

        // Hyphens in the time part keep colons out of the file name; the result has the form
        // <timestamp> <player0> vs <player1>.newreplay.
        string date = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

        return string.Format("{0} {1} vs {2}{3}", date, player0, player1, BinaryExtension);
    }

    /// <summary>
    /// 이벤트 리스트를 인코딩합니다.
    /// </summary>
    static List<NewReplayRecordEvent> ConvertAndCompressRecords(List<Champion.NewReplay.NewReplayEvent> events)
    {

        // Events of one fire time are buffered in compressEvents so that NeedReplace can drop the
        // superseded ones before they become records.
        List<NewReplayRecordEvent> result = new List<NewReplayRecordEvent>();

        // prevFireTime tracks the fire time of the group being buffered; float.MinValue makes the
        // first comparison differ.
        float prevFireTime = float.MinValue;
        List<Champion.NewReplay.NewReplayEvent> compressEvents = new List<Champion.NewReplay.NewReplayEvent>();

        for (int i = 0; i < events.Count; i++)
        {
            Champion.NewReplay.NewReplayEvent e = events[i];

            // Each new event evicts any buffered event it supersedes, such as a second rage update
            // for the same side at the same time.
            compressEvents.RemoveAll((prev) =>
            {
                return e.NeedReplace(prev);
            });

            compressEvents.Add(e);

            if (i + 1 < events.Count)
            {
                Champion.NewReplay.NewReplayEvent next = events[i + 1];
                // When the next event shares this group's fire time, buffering continues unless
                // this event pauses the game, which forces a flush. Trace with fire times 1, 1, 1,
                // 2: the first event is flushed alone because prevFireTime is still MinValue. The
                // second and third are buffered and compressed together, and the fourth is flushed
                // last. Fire times are compared as exact floats.
                if (prevFireTime == next.fireTime)
                {
                    if (!e.PauseGame())
                        continue;
                }
                else
                {
                    prevFireTime = next.fireTime;
                }
            }

            // The last event always reaches this point because it has no next event, so nothing
            // stays buffered at the end.
            result.AddRange(compressEvents.ConvertAll((Champion.NewReplay.NewReplayEvent item) =>
            {
                return item.ToRecord();
            }));
            compressEvents.Clear();
        }

        return result;
    }

    /// <summary>
    /// 리플레이 파일의 플레이어1과 플레이어2의 정보를 교체합니다.
    /// </summary>
    static NewReplayData SwapPlayers(NewReplayData data)
    {
        // Builds a new data object, in which the intro player and NPC names trade places along
        // with the profiles.
        NewReplayData newData = new NewReplayData(data.enemyProfile, data.playerProfile, data.backgroundName);
        newData.stageIntroSequenceName = data.stageIntroSequenceName;
        newData.introRinggirlName = data.introRinggirlName;
        newData.introPlayerName = data.introNpcName;
        newData.introNpcName = data.introPlayerName;

        // Each record is parsed back into an event, flipped by SwapPlayer and encoded again, so
        // the side flags in the records follow the exchanged profiles.
        List<Champion.NewReplay.NewReplayEvent> events = data.records.ConvertAll(Champion.NewReplay.NewReplayEvent.Parse);
        events.ForEach((e) =>
        {
            e.SwapPlayer();
        });

        newData.records = events.ConvertAll((Champion.NewReplay.NewReplayEvent e) =>
        {
            return e.ToRecord();
        });
        return newData;
    }

    public void SetReplayData(NewReplayData data)
    {
        this.replayData = data;
        SetUserData();
    }

    private void SetUserData()
    {
        if (replayData == null)
            return;

        ReplayService.BackUpUserProfile();

        // If the local user is stored as the enemy, the replay is turned around so the local user
        // plays as the player; enemyProfile must be non-null here.
        bool swap = MonoSingleton<PCDataManager>.instance.IsMyself(replayData.enemyProfile.MemberIdx);
        if(swap)
            this.replayData = SwapPlayers(this.replayData);

        playerProfile = replayData.playerProfile;
        enemyProfile = replayData.enemyProfile;
    }

    public void LoadReplayData(MatchLogItem logItem, ReplayService.OnRequestNewReplay resultCallback = null)
    {
        if (logItem == null)
            return;

        // Kept for the report flow that runs after the replay ends.
        _currentLogItem = logItem;

        LoadReplay(logItem.Replay_Url, resultCallback);
    }

    private void LoadReplay(string request_s3_url, ReplayService.OnRequestNewReplay resultCallback = null)
    {
        // Stores the mode to return to before the download starts; unlike the other overload, this
        // one needs GameManager to have a current mode.
        PreGameType = MonoSingleton<GameManager>.instance.curGameMode.ModeId;
        StartCoroutine(LoadReplayDataByAWS(request_s3_url, (result, data) =>
           {
               if (result.isSuccess)
               {
                   SetReplayData(data);

                   MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ReplayWaitMode);
                   MonoSingleton<UIPopupManager>.instance.ClosePopup();

                   LogManager.instance.UserAction(LogBase.ActionName.REPLAY_VIEW_SUCCESS);
               }
               else
               {
                   LogManager.instance.UserAction(LogBase.ActionName.REPLAY_VIEW_FAIL);
                   CheckShowPopup(ePopupType.SERVER_LOAD_FAILED);
               }

               // The caller's callback runs after the local handling, on success and on failure
               // alike; on failure the data is null.
               if (resultCallback != null)
                   resultCallback(result, data);
           }));

    }

    public void LoadReplay(NewReplayData data)
    {
        // Falls back to GameType.Invalid when there is no GameManager or current mode to remember.
        PreGameType = GameType.Invalid;
        if (MonoSingleton<GameManager>.available)
        {
            GameMode currentGameMode = MonoSingleton<GameManager>.instance.curGameMode;
            if (currentGameMode != null)
            {
                PreGameType = currentGameMode.ModeId;
            }
        }

        SetReplayData(data);
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ReplayWaitMode);
    }

    public static IEnumerator LoadReplayDataByAWS(string request_s3_url, ReplayService.OnRequestNewReplay callback)
    {
        // The using block disposes the request once the callback has run.
        using (WWW www = new WWW(request_s3_url))
        {
            // Suspends the coroutine until the download finishes or fails.
            yield return www;

            MaldivesResult result = null;
            NewReplayData video = null;

            // An empty error string counts as success; the key that LoadReplayJson returns is not
            // used.
            if (string.IsNullOrEmpty(www.error))
            {
                string key = null;
                video = NewReplayData.LoadReplayJson((string)www.text, ref key);
                result = MaldivesResult.CreateSuccess();
            }
            else
            {
                // On failure the callback receives an error result and null data, and the error
                // text is sent to Crashlytics.
                result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT);
                Crashlytics.RecordCustomException("Load Replay Data (AWS)", www.error, string.Empty);
            }

            if (callback != null)
                callback(result, video);
        }
    }

    private void CheckShowPopup(ePopupType popupType)
    {
        // Maps each popup type to its string-table title and description keys; only
        // CLIENT_REPORT_GUIDE uses the two-choice report popup.
        switch (popupType)
        {
            case ePopupType.CLIENT_REPORT_ERROR:
                this.ShowCommonPopup("Popup_ReplayNotifyChanceZero_Title", "Popup_ReplayNotifyChanceZero_Desc");
                break;
            case ePopupType.CLIENT_REPORT_GUIDE:
                this.ShowReportPopup("Popup_ReplayNotifyGuide_Title", "Popup_ReplayNotifyGuide_Desc");
                break;
            case ePopupType.SERVER_LOAD_FAILED:
                this.ShowCommonPopup("Popup_NoneReplayInfo_Title", "Popup_NoneReplayInfo_Desc");
                break;
            case ePopupType.SERVER_REPORT_FAILED:
                this.ShowCommonPopup("Popup_ReplayNotifyImpossible_Title", "Popup_ReplayNotifyImpossible_Desc");
                break;
            case ePopupType.SERVER_REPORT_SUCCESS:
                this.ShowCommonPopup("Popup_ReplayNotifyReceipt_Title", "Popup_ReplayNotifyReceipt_Desc");
                break;
        }
    }

    private void ShowReportPopup(string title, string message)
    {
        // Confirming sends the report; the other choice resumes replay mode and needs the current
        // mode to be a NewReplayMode.
        UIPopupUtil.ShowCommonPopup(
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(title),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(message),
            true,
            () =>
            {
                this.CrackUserReport();
            },
            () =>
            {
                (MonoSingleton<GameManager>.instance.curGameMode as NewReplayMode).Resume();
            }
            );
    }

    private void ShowCommonPopup(string title, string message)
    {
        UIPopupUtil.ShowCommonPopup(
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(title),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(message),
            true,
            () =>
            {
                // Closing the popup resumes playback only when the current mode is a replay mode.
                NewReplayMode replayMode = MonoSingleton<GameManager>.instance.curGameMode as NewReplayMode;
                if (replayMode != null)
                    replayMode.Resume();
            }
            );
    }

    private void CrackUserReport()
    {    
        if (_currentLogItem == null)
            return;

        // Reports the opponent named in the loaded log item for that match and mode.
        ReplayService.instance.ReportCrackUser(_currentLogItem.TARGET_MEMBER_IDX, _currentLogItem.MATCH_SN, _currentLogItem.MODE_TYPE, (result, reportCount) =>
        {
            if (result.isSuccess)
            {
                // Marking the item as reported makes a later CheckCrackUserReport show the
                // not-possible popup instead of the guide.
                PCDataManager.instance.CrackerReportCount = reportCount;
                _currentLogItem.IS_REPORTED = true;
                CheckShowPopup(ePopupType.SERVER_REPORT_SUCCESS);
            }
            else
            {
                (MonoSingleton<GameManager>.instance.curGameMode as NewReplayMode).Resume();
            }
        });
    }

    public void CheckCrackUserReport() //리플레이 종료시 팝업 분기 요건
    {
        if (_currentLogItem == null || _currentLogItem.IS_REPORTED == true)
        {
            CheckShowPopup(ePopupType.SERVER_REPORT_FAILED); //신고 불가능
                return;
        }

        CheckShowPopup(ePopupType.CLIENT_REPORT_GUIDE); //신고할건지
    }
}
