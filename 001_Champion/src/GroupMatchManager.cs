/*
 * Holds the client-side group match state: the match info fetched from GroupMatchService, the
 * profiles of the three ranked opponents, when to refresh rankings, match recharges, and what
 * happens after a game. Init either fetches match info right away or waits on achievement
 * completions until the content unlocks. Every assignment to MatchInfo also updates the stored
 * ranker list and the notification count. Profiles and rankings are cached until their expire
 * times, and a per-kind requesting flag drops calls that overlap. StartGame saves the opponent's
 * ranking, GameResult stores the new match info and decides whether the rank-down scene is due,
 * and Next then picks the scene to go to.
 */
using Champion.Game;
using Champion.Network;
using Champion.UI;
using Evdebex.DivisionLeague;
using Evdebex.GroupMatch;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.Xml;
using TelteRex;
using TelteRex.LitJson;
using TelteRex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Champion.Advertisement;
using Evdebex.Advertisement;

public class GroupMatchManager : MonoSingleton<GroupMatchManager>
{
    /// <summary>
    /// Scene and sequence names for the result scene shown when the beaten opponent's rank drops;
    /// they are preloaded in PreloadResult and opened in GotoResultScene.
    /// </summary>
    static string RankingUpDownSequenceName = "RankerMatchTargetGroupRankDown";
    static string RankingUpDownSceneName = "GroupMatchResult";
    /// <summary>
    /// Key under which CommonUtil keeps the last seen ranker string, so UpdateRankerList can spot a
    /// changed set of rankers.
    /// </summary>
    static string RankerListKeyName = "GroupMatch/RankerList";
    static string ContentsUnlockName = "GroupMatch";

    private GroupMatchInfo _matchInfo;
    private List<MatchUserProfile> _profiles = new List<MatchUserProfile>();

    /// <summary>
    /// DateTime.MinValue marks a cache that needs a refresh; GameResult resets the profile time to
    /// it so the next RefreshProfiles requests again.
    /// </summary>
    private DateTime _profileExpireTime = DateTime.MinValue;
    private DateTime _rankingExpireTime = DateTime.MinValue;
    private DateTime _divisionLeagueExpireTime = DateTime.MinValue;

    private AdUnitData ad_Recharge;

    /// <summary>
    /// Set by GameResult only after a won game in which the opponent's Tierrank grew, and read by
    /// Next to choose the result scene; it is cleared at the start of each GameResult and after
    /// GotoResultScene.
    /// </summary>
    private bool notifyRankingDown = false;
    /// <summary>
    /// The opponent's ranking as it stood when StartGame succeeded, used later as the "previous"
    /// ranking to compare against.
    /// </summary>
    private DivisionRankingProfileData opponentRanking = null;

    /// <summary>
    /// True while a server request of that kind is in flight, so a repeated call returns early;
    /// each is cleared in its own callback.
    /// </summary>
    private bool requestingProfile;
    private bool requestingRanking;

    //------------------------------------------------------------------
    // public field & property

    /// <summary>
    /// Match Update Event
    /// </summary>
    public event Action OnProfileUpdate;

    public event Action OnRankingUpdate;
    public event Action OnDivisionLeagueExpire;

    /// <summary>
    /// The setter has side effects, so every assignment, including those made in server callbacks,
    /// refreshes the ranker tracking and the badge count of matches left.
    /// </summary>
    private GroupMatchInfo MatchInfo
    {
        get { return _matchInfo; }
        set
        {
            _matchInfo = value;

            // update ranker list
            UpdateRankerList();

            // Notification
            NotificationExtension.GroupMatch.SetLeftMatchCount(MatchCountLeft);
        }
    }

    private void UpdateRankerList()
    {
        // Assigning null skips ranker tracking and keeps the stored string as it was.
        if (MatchInfo == null) return;

        string currentRankerList = CommonUtil.GetString(RankerListKeyName, null);
        string newRankerList = string.Format("{0}|{1}{2}", MatchInfo.Ranker1MemberIdx, MatchInfo.Ranker2MemberIdx, MatchInfo.Ranker3MemberIdx);

        // An unchanged ranker set leaves RankerUpdated alone, so the flag stays raised until
        // OnNotityRankerUpdate clears it.
        if (newRankerList.Equals(currentRankerList)) return;

        // set flag
        RankerUpdated = true;

        // save new one
        CommonUtil.SetString(RankerListKeyName, newRankerList);
    }

    /// <summary>
    /// Called once the ranker change has been shown, so the flag is not shown again.
    /// </summary>
    public void OnNotityRankerUpdate()
    {
        RankerUpdated = false;
    }

    //------------------------------------------------------------------

    /// <summary> 랭커 갱신 여부 </summary>
    public bool RankerUpdated { get; private set; }

    /// <summary> 컨텐츠 언락 여부 </summary>
    public bool Unlocked { get; private set; }

    /// <summary> 랭커 매칭정보 존재 여부 </summary>
    public bool Active { get { return MatchInfo != null; } }

    /// <summary> 매칭시즌 만료됨 </summary>
    public bool Expired { get { return CommonUtil.IsExpired(_divisionLeagueExpireTime); } }

    /// <summary> 매칭 유저 숫자 </summary>
    public int UserCount { get { return 3; } }

    /// <summary> 남은 매칭 횟수 </summary>
    public int MatchCountLeft { get { return MatchInfo != null ? MatchInfo.MatchCount : 0; } }

    /// <summary> 남은 매칭 충전 횟수 </summary>
    int RechargeCount { get { return MatchInfo != null ? MatchInfo.RechargeCount : 0; } }

    /// <summary> 충전 최대 횟수 </summary>
    public int MatchCountMax { get { return Constants.GroupMatch.MatchCountMax; } }

    /// <summary> 충전 가능한가? </summary>
    public bool CanRecharge { get { return MatchCountLeft == 0 && RechargeCount < Constants.GroupMatch.RechargeCountMax; } }

    public DateTime DailyResetTime { get { return CommonUtil.GetDailyResetTime(CommonUtil.UTCNow); } }

    /// <summary> 만료된 상태인가? </summary>
    public bool Dirty { get { return MatchInfo == null || CommonUtil.IsExpired(MatchInfo.MatchLimitTime); } }

    //------------------------------------------------------------------
    #region flow

    public override void Init(Intent it)
    {
        base.Init(it);

        // The ad unit is looked up by key and may be null; IsAdReady checks for that.
        ad_Recharge = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get("GroupMatchRecharge");

        Unlocked = ContentsUnlock.IsUnlock(ContentsUnlockName);    // 컨텐츠 언락 여부
        // If the content is already unlocked, match info is fetched now; otherwise each
        // achievement completion checks the unlock again.
        if (Unlocked)
        {
            RequestMatchInfo(null);
        }
        else
        {
            AchievementManager.instance.Completed += OonAchivementComplete;
        }
    }

    private void OonAchivementComplete(int id)
    {
        // The unlock state is refreshed first so that the achievement just completed counts when
        // IsUnlock is read.
        GameManager.instance.RefreshContentsUnlock();

        Unlocked = ContentsUnlock.IsUnlock(ContentsUnlockName);    // 컨텐츠 언락 여부
        if (Unlocked)
        {
            // Unsubscribing once unlocked means the fetch runs a single time and later
            // achievements do not trigger it.
            AchievementManager.instance.Completed -= OonAchivementComplete;

            RequestMatchInfo(null);
        }
    }

    public void RequestMatchInfo(Action<bool> callback)
    {
        // Cached info is reused until its MatchLimitTime, and the callback gets true without a
        // server call.
        if (MatchInfo != null && !CommonUtil.IsExpired(MatchInfo.MatchLimitTime))
        {
            if (callback != null) callback(true);
        }
        else
        {
            GroupMatchService.RequestMatchInfo((result, newInfo) =>
            {
                if (result.isSuccess)
                {
                    MatchInfo = newInfo;

                    // The season end is fixed at fetch time from the league's remaining time, and
                    // Expired compares against it; for example, 2 hours left at 10:00 gives an end
                    // of 12:00.
                    _divisionLeagueExpireTime = CommonUtil.UTCNow + DivisionLeagueManager.instance.NextRankingRemainTime;
                }

                if (callback != null)
                {
                    // Success needs a non-null MatchInfo too, so a successful reply that carries
                    // no info still reports false.
                    bool success = result.isSuccess && MatchInfo != null;
                    callback(success);
                }
            });
        }
    }

    public bool IsAdReady()
    {
        return ad_Recharge != null && AdManager.instance.IsReady(ad_Recharge.ID);
    }

    #endregion flow

    public override void OnReset()
    {
    }

    //------------------------------------------------------------------
    #region get user infos

    public MatchUserProfile Get(int index)
    {
        // An index at or past Count returns null instead of throwing.
        if (_profiles != null && index < _profiles.Count)
        {
            return _profiles[index];
        }
        else
        {
            return null;
        }
    }

    public MatchUserProfile Get(long memberIdx)
    {
        if (_profiles != null)
        {
            // Find returns null when no profile has that member index.
            return _profiles.Find(p => p.MemberIdx == memberIdx);
        }

        return null;
    }

    public void RefreshProfiles()
    {
        // A call made while a request is pending is dropped; the pending request still raises
        // OnProfileUpdate when it completes.
        if (requestingProfile) return;

        // Once the season has ended, subscribers get the expire event and the week-change popup
        // instead of new profiles.
        if (Expired)
        {
            if (OnDivisionLeagueExpire != null)
                OnDivisionLeagueExpire();

            DivisionLeagueManager.instance.ShowWeekChangePopup();
            return;
        }

        if (!CommonUtil.IsExpired(_profileExpireTime))
        {
            if (OnProfileUpdate != null) OnProfileUpdate();
        }
        else
        {
            requestingProfile = true;

            // MatchInfo is read here without a null check, so match info must already be loaded
            // before a refresh that reaches the server.
            List<long> memberIdxs = new List<long> { MatchInfo.Ranker1MemberIdx, MatchInfo.Ranker2MemberIdx, MatchInfo.Ranker3MemberIdx };
            GroupMatchService.RequestMatchUserProfile(memberIdxs, (result, newProfiles) =>
            {
                requestingProfile = false;

                // 서버 성공
                if (result.isSuccess && newProfiles != null)
                {
                    // On failure the old profiles and expire time are kept, so the next call
                    // retries; the event fires anyway so the UI can stop waiting.
                    _profiles = newProfiles;
                    _profileExpireTime = CommonUtil.UTCNow + Constants.GroupMatch.ProfileUpdateTerm;
                }

                if (OnProfileUpdate != null) OnProfileUpdate();
            });
        }
    }

    public void RefreshRankings()
    {
        if (requestingRanking) return;

        // Same caching rule as profiles: load only once the term has passed, and raise the event
        // in either case.
        if (CommonUtil.IsExpired(_rankingExpireTime))
        {
            requestingRanking = true;

            DivisionLeagueManager.instance.LoadRanking(result =>
            {
                requestingRanking = false;

                if (result.isSuccess)
                {
                    _rankingExpireTime = CommonUtil.UTCNow + Constants.GroupMatch.RankingUpdateTerm;
                }

                if (OnRankingUpdate != null)
                    OnRankingUpdate();
            });
        }
        else
        {
            if (OnRankingUpdate != null)
                OnRankingUpdate();
        }
    }

    #endregion get user infos

    //------------------------------------------------------------------
    #region game

    public void RequestRecharge(bool ad, Action<bool> callback)
    {
        int? AdFreeCode = null;
        if (ad)
        {
            // For an ad recharge the ad unit ID is sent as the code, and null means a normal
            // recharge; ad_Recharge must be set when ad is true.
            AdFreeCode = ad_Recharge.ID;
        }

        GroupMatchService.RequestRecharge(AdFreeCode, (result, newInfo) =>
        {
            if (result.isSuccess)
            {
                // A success that returns no new info keeps the current MatchInfo.
                if (newInfo != null)
                {
                    MatchInfo = newInfo;
                }
            }
            else
            {
                // Failures show the server error popup here, and the callback still receives
                // false.
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (callback != null)
                callback(result.isSuccess);
        });
    }

    public void StartGame(long memberIdx, Action<MaldivesResult, JsonData> callback)
    {
        GroupMatchService.StartGame(memberIdx, (result, ack) =>
        {
            if (result.isSuccess)
            {
                // Moving the limit to the current time makes the cached info count as due in
                // RequestMatchInfo and Dirty after the game.
                MatchInfo.MatchLimitTime = CommonUtil.UTCNow;

                // Snapshot of the opponent's ranking before the game, later compared with the
                // ranking after it.
                opponentRanking = DivisionLeagueManager.instance.curRanking.Get(memberIdx);
            }

            if (callback != null)
                callback(result, ack);
        });
    }

    public void GameResult(GroupMatchService.OnGameResult callback)
    {
        GroupMatchService.GameResult((result, matchResult, newMatch, starPointNew, starPointDelta, changeWeek) =>
        {
            // Reset on every result so a flag left from an earlier game cannot open the result
            // scene.
            notifyRankingDown = false;
            if (result.isSuccess)
            {
                ShopService.ResetShopProductData();
                AchievementManager.OnMatchEnd(MatchType.GroupMatch);
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlarm();
                AchievementManager.OnAlways();

                MatchInfo = newMatch;
                // Forces the next RefreshProfiles to fetch again, because ranks may have changed.
                _profileExpireTime = DateTime.MinValue;

                // 승리하였고 상대방 순위가 떨어졌음
                if (GameManager.instance.isPlayerWin && opponentRanking != null)
                {
                    // Looks up the same opponent again after the game; a larger Tierrank means a
                    // lower rank, for example 3 becoming 4 raises the flag.
                    DivisionRankingProfileData myNewRanking = DivisionLeagueManager.instance.curRanking.Get(opponentRanking.MEMBER_IDX);
                    notifyRankingDown = myNewRanking != null && myNewRanking.Tierrank > opponentRanking.Tierrank;
                }

                if (notifyRankingDown)
                {
                    // Preloading here lets Next open the result scene without waiting on a load.
                    PreloadResult();
                }
            }

            if (callback != null)
                callback(result, matchResult, newMatch, starPointNew, starPointDelta, changeWeek);
        });
    }

    public void Next()
    {
        // Order of choice: the rank-down scene first, otherwise SubMatch when the match info is
        // due and GroupMatchSelect when it is still current.
        if (notifyRankingDown)
        {
            GotoResultScene();
        }
        else
        {
            if (Dirty)
            {
                GameManager.instance.Back("SubMatch");
            }
            else
            {
                GameManager.instance.Back("GroupMatchSelect");
            }
        }
    }

    //------------------------------------------------------------------

    void PreloadResult()
    {
        GameManager.instance.sceneManager.Preload(RankingUpDownSceneName);
        SequenceManager.instance.Preload(RankingUpDownSequenceName);
    }

    void GotoResultScene()
    {
        var it = new Intent();

        // Both rankings are keyed by the opponent's MEMBER_IDX; the profile comes from the cached
        // profiles and is null if that member is not among them.
        DivisionRankingProfileData newRanking = DivisionLeagueManager.instance.curRanking.Get(opponentRanking.MEMBER_IDX);
        MatchUserProfile profile = Get(opponentRanking.MEMBER_IDX);

        it.AddIntentData("PROFILE", profile);
        it.AddIntentData("PREV_RANKING", opponentRanking);
        it.AddIntentData("CUR_RANKING", newRanking);

        GameManager.instance.Goto(RankingUpDownSceneName, it);
        // Cleared after Goto so a second Next does not open the scene again.
        notifyRankingDown = false;
    }

    IEnumerator GotoResultSceneAsync()
    {
        // Waits for async resource loading for at most 5 seconds of real time, then goes to the
        // result scene even if loading is still running.
        float TimeOutSecs = 5f;
        float startTime = Time.realtimeSinceStartup;

        using (new WaitResponseItem())
        {
            PreloadResult();

            while (ResourceManager.instance.isLoadingAsync)
            {
                var elapsedTime = Time.realtimeSinceStartup - startTime;
                if (elapsedTime >= TimeOutSecs) break;

                yield return null;
            }
        }

        GotoResultScene();
    }

    #endregion game
}
