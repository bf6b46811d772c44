/*
 * Keeps the player's league match log, split into offence and defence lists, and counts defences
 * that are newer than a time saved on the device. A server load replaces both lists and recounts
 * new defence wins and losses. A single-record refresh copies profile fields onto every record for
 * the same opponent and replaces the record with the same match number. Leaving the defence screen
 * saves the current UTC time, so later loads count only defences after it. The class also checks
 * whether an opponent was attacked in the current local day and starts revenge matches.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using TelteRex;
using TelteRex.Util;

public class RevengeMatchManager : MonoSingleton<RevengeMatchManager>
{
    // 공격 기록
    private List<MatchLogItem> offenseLog = new List<MatchLogItem>();
    // 방어 기록
    private List<MatchLogItem> defenseLog = new List<MatchLogItem>();

    /// <summary>
    /// New defence wins and losses from the last full load; ShowNotification sets both back to
    /// zero.
    /// </summary>
    private int newWinCount = 0;
    private int newLoseCount = 0;

    /// <summary>
    /// Cache for the saved time; empty until the first read of NotifiedTime.
    /// </summary>
    private DateTime? notifiedTime;
    private readonly string KeyNameNotifiedTime = "MatchLog/NotifiedTime";

    public bool NotifyNewMatch { get { return newWinCount+newLoseCount > 0; } }
    private DateTime NotifiedTime
    {
        get
        {
            // Read lazily from device storage; DateTime.MinValue when nothing has been saved, so
            // before the first OnLeaveDefenseRecord every dated defence counts as new.
            if (!notifiedTime.HasValue) notifiedTime = CommonUtil.GetDateTime(KeyNameNotifiedTime, DateTime.MinValue);
            return notifiedTime.Value;
        }
        set
        {
            notifiedTime = value;
            // Saved to device storage as well as cached, so the new-record count survives a
            // restart.
            CommonUtil.SetDateTime(KeyNameNotifiedTime, value);
        }
    }

    public override void Init()
    {
        LoadRevengeList(null);
    }

    public override void Init(Intent it)
    {
        IList<MatchLogItem> list = it["MATCH_LOG"] as IList<MatchLogItem>;
        SetMatchLog(list);
    }

    public List<MatchLogItem> DefenseLog
    {
        get { return defenseLog; }
    }

    public List<MatchLogItem> OffenseLog
    {
        get { return offenseLog; }
    }

    /// <summary>True while the match log is being loaded from the server.</summary>
    public bool IsRequestMatchLog { get; private set; }

    /// <summary>Loads the match log again, recounting new defences; with notify their notice is shown.</summary>
    public void OnCheckNewestMatch(bool notify)
    {
        LoadRevengeList(r => { if (notify && r.isSuccess) ShowNotification(); });
    }

    private void LoadRevengeList(OnActionResult result)
    {
        // Set before the request and cleared first thing in the response, whether it succeeded or
        // failed.
        IsRequestMatchLog = true;
        RevengeService.RequestMatchLog((MaldivesResult download_result, IList<MatchLogItem> logList) => {
            IsRequestMatchLog = false;
            if (download_result.isSuccess)
            {
                // Only a successful download replaces the lists; on failure the old lists and
                // counts stay and a server-failure popup is shown.
                SetMatchLog(logList);
            }
            else
            { //에러처리
                UIPopupShortcut.CreateServerRequestFailed(download_result);
            }

            // The caller's callback runs after the lists are updated, for success and failure
            // alike.
            if (result != null)
                result(download_result);
        });
    }

    public void RefreshRevengeMatchLog(long memberIdx, long matchSN, OnActionResult result = null)
    {
        RevengeService.RequestTargetMatchLog(memberIdx, matchSN, (MaldivesResult download_result, MatchLogItem log) =>
        {
            if (download_result.isSuccess)
            {
                // Unlike LoadRevengeList, a failed single-record refresh shows no popup; only the
                // callback learns of it.
                SetMatchLog(log);
            }

            if (result != null)
                result(download_result);
        });
    }

    private void SetMatchLog(MatchLogItem logItem)
    {
        List<MatchLogItem> matchLog = null;
        switch (logItem.MATCH_TYPE)
        {
            case eMatchType.Offense: matchLog = offenseLog; break;
            case eMatchType.DEFENSE: matchLog = defenseLog; break;
        }

        // Runs before the list lookup, so profile fields are copied even for a match type that
        // maps to neither list.
        TrySyncMatchLog(logItem);
        if (matchLog == null) return;

        // Replaces only the first record with the same MATCH_SN; when none matches, the item is
        // not added.
        for (int i = 0; i < matchLog.Count; i++)
        {
            if (matchLog[i].MATCH_SN == logItem.MATCH_SN)
            {
                matchLog[i] = logItem;
                break;
            }
        }
    }

    private void TrySyncMatchLog(MatchLogItem logItem)
    {
        if (logItem==null) return;
        // FindAll returns an empty list when nothing matches, and SyncMatchLogList then changes
        // nothing.
        List<MatchLogItem> offenseCheckList = offenseLog.FindAll(o => logItem.TARGET_MEMBER_IDX == o.TARGET_MEMBER_IDX);
        List<MatchLogItem> defenseCheckList = defenseLog.FindAll(o => logItem.TARGET_MEMBER_IDX == o.TARGET_MEMBER_IDX);

        if (offenseCheckList!=null) SyncMatchLogList(offenseCheckList, logItem);
        if (defenseCheckList!=null) SyncMatchLogList(defenseCheckList, logItem);
    }

    private void SyncMatchLogList(List<MatchLogItem> logList, MatchLogItem logItem)
    {
        if (logList!=null)
        {
            for (int i=0; i<logList.Count; i++)
            {
                // Only profile and protection fields are copied; match result, date and number
                // stay per record.
                logList[i].Country = logItem.Country;
                logList[i].goldProtectDate = logItem.goldProtectDate;
                logList[i].IsVisibleProfile = logItem.IsVisibleProfile;
                logList[i].Profile_ImgURL = logItem.Profile_ImgURL;
                logList[i].MemberName = logItem.MemberName;
                logList[i].RankerProtectDate = logItem.RankerProtectDate;
                logList[i].SuperProtectDate = logItem.SuperProtectDate;
                logList[i].TARGET_PROFILE = logItem.TARGET_PROFILE;
            }
        }
    }

    private void SetMatchLog(IList<MatchLogItem> logList)
    {
        // A full reload: both lists and both counters start empty, so records missing from the new
        // list are dropped.
        offenseLog.Clear();
        defenseLog.Clear();
        
        newWinCount = 0;
        newLoseCount = 0;
        foreach (MatchLogItem log in logList)
        {
            if (log == null) continue;
            // Every record whose type is not DEFENSE goes to the offence list.
            bool isDefense = log.MATCH_TYPE == eMatchType.DEFENSE;

            if (isDefense)
            {
                defenseLog.Add(log);
                if (IsNewMatchLog(log))
                {
                    // Only defences dated after NotifiedTime are counted; offences never add to
                    // the counters.
                    if (log.WIN) newWinCount++; else newLoseCount++;
                }
            }
            else
            {
                offenseLog.Add(log);
            }
        }
        // The badge count is the sum of both counters, e.g. 2 new wins and 1 new loss give 3.
        Champion.Game.NotificationExtension.DefenseRecord.SetNewCount(newWinCount + newLoseCount);
    }

    public void ShowNotification()
    {
        // Does nothing when both counters are zero.
        if (!NotifyNewMatch) return;

        Notification notify = Notification.Create("NewLeagueRecords", 0, false);
        NotificationData data = NotificationTable.Get("NewLeagueRecords");
        // The text is filled with the win and loss counts only when the table row exists; the
        // notice is shown either way.
        if (data != null)
        {
            string desc = string.Format(StringTable.Instance.GetItem("Popup_NewDefenseRecordGuide_NewRecord"), newWinCount, newLoseCount);
            notify.SetText(desc);
        }
        notify.Notify();
        // Clearing the counters means a second call shows nothing until the next load finds new
        // defences.
        newWinCount = 0;
        newLoseCount = 0;
    }

    public void OnLeaveDefenseRecord()
    {
        NotifiedTime = CommonUtil.UTCNow;
        Champion.Game.NotificationExtension.DefenseRecord.OnNotify();
    }

    public bool IsNewMatchLog(MatchLogItem log)
    {
        // A strict comparison: a match stamped exactly at NotifiedTime is not new.
        return log != null && log.MATCH_DATE > NotifiedTime;
    }

    public bool isTodayAttacked(long target_member_idx, eModeType type)
    {
        // TimeZone is used as a minute offset from UTC for both the current time and each match
        // time.
        int timeZone = MonoSingleton<PCDataManager>.instance.TimeZone;
        DateTime today = DateTime.UtcNow.AddMinutes(timeZone);
        TimeSpan dataResetTerm = Evdebex.GameCustomData.GameCustomTable.Instance.GetDataResetTerm() + new TimeSpan(0, timeZone, 0);
        // The window runs from local midnight to the last tick of the local day; dataResetTerm is
        // computed but not used.
        DateTime searchStart = new DateTime(today.Year, today.Month, today.Day);
        DateTime searchEnd = new DateTime(today.Year, today.Month, today.Day).AddDays(1).AddTicks(-1);
        // The search runs over the singleton's offence list. For example, with an offset of 540, a
        // UTC time of 20:00 on day D is 05:00 on day D+1 locally, so a match at 16:00 UTC on day D
        // (01:00 local on D+1) falls inside the window and one at 14:00 UTC on day D (23:00 local
        // on D) does not.
        List<MatchLogItem> checkList = MonoSingleton<RevengeMatchManager>.instance.OffenseLog.FindAll(
            x =>
            {
                if (x.MODE_TYPE == type && x.TARGET_MEMBER_IDX == target_member_idx
                && (searchStart <= x.MATCH_DATE.AddMinutes(timeZone) && searchEnd >= x.MATCH_DATE.AddMinutes(timeZone))
                )
                    return true;
                return false;
            });
        return (checkList != null && checkList.Count > 0);
    }

    public void OnRevengeMatch(MatchLogItem logItem, Action OnSuccess = null, UIPopupActivity.OnClickAction OnFail = null)
    {
        RevengeService.RequestRevengePlayer(logItem, (MaldivesResult result, PcCharacterData user,
        List<Evdebex.Skill.SkillItem> skill_list, List<Evdebex.Skill.SkillSlotItem> skill_slot_list, List<Evdebex.Clan.ClanSkillItem> clan_skill_list, Evdebex.Clan.ClanSkillSlotItem clan_skill_slot) =>
        {
            if (result.isSuccess)
            {
                // The enemy object is activated and filled with the fetched player's skills and
                // equipment before the game mode changes.
                Character enemy = GameManager.enemy;
                enemy.cachedGameObject.SetActive(true);
                
                // The chosen record and fetched player are stored on GameManager before the mode
                // switch to RevengeWaitMode.
                MonoSingleton<GameManager>.instance.selectedMatchLogItem = logItem;
                MonoSingleton<GameManager>.instance.searchedData = user;

                enemy.skillSystem.SetSkills(Champion.Skill.SkillGroup.Default, user.skills);
                user.RefreshEquipData(enemy, true);
                MonoSingleton<Npc>.instance.SelectNpc(user);
                MonoSingleton<GameManager>.instance.SetMatchType(MatchType.REVENGE_TYPE);
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.RevengeWaitMode);
                if (OnSuccess != null)
                    OnSuccess();
            }
            else if (result.errorCode == 90005) //상대방을 찾을 수 없다.
            {
                // These two known error cases show their own popup and do not call OnFail.
                string title = StringTable.Instance.GetItem("Popup_DefenseRecordUnavailabletarget_Title");
                string message = StringTable.Instance.GetItem("Popup_DefenseRecordUnavailabletarget_Desc");
                UIPopupUtil.ShowCommonPopup(title, message);
            }
            else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.PLAYER_SUPER_PROTECTION) //슈퍼보호로 인한 실패
            {
                string title = StringTable.Instance.GetItem("Popup_SuperShielderGuide_Title");
                string message = StringTable.Instance.GetItem("Popup_SuperShielderGuide_Desc");
                UIPopupUtil.ShowCommonPopup(title, message);
            }
            else
            { //에러처리
                // Only this generic failure branch shows the server-failure popup and calls
                // OnFail.
                UIPopupShortcut.CreateServerRequestFailed(result);
                if (OnFail != null)
                    OnFail();
            }
        });
    }

    public override void OnReset()
    {
    }

    public void RefreshMatchLog(OnActionResult result)
    {
        LoadRevengeList(result);
    }

    /// <summary>
    /// Callback that receives the server result of a match-log request.
    /// </summary>
    public delegate void OnActionResult(MaldivesResult result);
}
