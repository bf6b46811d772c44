/*
 * Holds the user's play log entries and answers value lookups by log type and subtype. The list is
 * filled either from the server in Init or from an intent's PLAY_RECORD entry. Later server
 * responses patch it in place through RefreshPlayLog, which updates matching entries and appends
 * new ones.
 */
using System.Collections;
using System.Collections.Generic;
using TelteRex.LitJson;
using TelteRex.Util;
using Evdebex.UserData;
using UnityEngine;

public class PlayLogManager : MonoSingleton<PlayLogManager>
{
    private List<PlayLog> _logList = new List<PlayLog>();

    /// <summary>
    /// The private setter clears and refills the same list instead of swapping it, so references
    /// handed out by the getter stay current; a null value leaves the list empty.
    /// </summary>
    public List<PlayLog> LogList
    {
        get { return _logList; }

        private set
        {
            _logList.Clear();
            if (value != null)
            {
                _logList.AddRange(value);
            }
        }
    }

    public override void OnReset()
    {
    }

    public override void Init()
    {
        // Asynchronous, so LogList keeps its old contents until OnLoadPlayLog runs.
        PlayLogService.GetPlayLogAll(GameService.memberIdx, OnLoadPlayLog);
    }

    public override void Init(Intent it)
    {
        LogList = it["PLAY_RECORD"] as List<PlayLog>;
    }

    void OnLoadPlayLog(TelteRex.MaldivesResult result, List<PlayLog> logList)
    {
        if (result.isSuccess)
        {
            LogList = logList;
        }
        else
        {
            // On failure a popup is shown and the current list is kept.
            UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
        }
    }

    public long GetValue(PlayLogType type)
    {
        return LogList.GetValue(o => o.Type == type);
    }

    public long GetValue(PlayLogType type, short subType)
    {
        return LogList.GetValue(o => o.Type == type && o.Subtype == subType);
    }

    /// <summary>
    /// Collects every entry of the type, whatever its subtype, and totals them through GetSumValue.
    /// </summary>
    public long GetSumValue(PlayLogType type)
    {
        List<PlayLog> list = GetLogList(type);
        return list.GetSumValue();
    }

    protected PlayLog GetLog(PlayLogType type, short subType)
    {
        PlayLog log = LogList.Get(o => o.Type == type && o.Subtype == subType);
        return log;
    }

    protected PlayLog GetLog(PlayLogType type)
    {
        PlayLog log = LogList.Get(o => o.Type == type);
        return log;
    }

    protected List<PlayLog> GetLogList(PlayLogType type)
    {
        return LogList.GetPlayLogList(o => o.Type == type);
    }

    public void RefreshPlayLog(JsonData json)
    {
        // Responses without PLAY_LOG_LIST are ignored; the array is re-serialized and mapped to
        // PlayLog objects.
        if (json == null || json.ContainsKey("PLAY_LOG_LIST") == false)
        {
            return;
        }

        List<PlayLog> refreshList = JsonMapper.ToObject<List<PlayLog>>( json[ "PLAY_LOG_LIST" ].ToJson() );

        RefreshPlayLog( refreshList );
    }

    /// <summary>
    /// Merges by the Type and Subtype pair: an existing entry takes the new Value, and a pair not
    /// yet present is appended. For example, an incoming entry for a known pair changes only that
    /// entry's Value and leaves the list length the same. Null entries are skipped.
    /// </summary>
    public void RefreshPlayLog(IList<PlayLog> refreshList)
    {
        if (refreshList == null || refreshList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < refreshList.Count; ++i)
        {
            PlayLog refreshData = refreshList[i];
            if (refreshData == null)
            {
                continue;
            }

            PlayLog curData = GetLog(refreshData.Type, refreshData.Subtype);
            if (curData == null)
            {
                LogList.Add(refreshData);
                continue;
            }

            curData.Value = refreshData.Value;
        }
    }
}
