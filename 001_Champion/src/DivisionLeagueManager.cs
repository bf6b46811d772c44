/*
 * Keeps the player's division league state on the client: the current week's ranking, the top
 * ranking list, and last week's ranking with its rewards and awards, each filled from
 * DivisionLeagueService callbacks. Init(Intent) seeds the current ranking from intent data and
 * then starts async loads of the top ranking and last week, while Init() loads the current ranking
 * from the service instead. RefreshRankingList compares the tiers of the old and new ranking,
 * records the difference and raises DivisionChanged. NotifyTierChange then stays true until the
 * tier popup's OK handler clears it. Last week's result is offered once, because
 * GetLeagueClosedPopupIntent sets a flag that turns IsPossiblePrevAward false.
 */
using System;
using System.Collections.Generic;
using TelteRex;
using Evdebex.DivisionLeague;
using TelteRex.LitJson;
using Evdebex.Rewards;
using Evdebex.StringTable;
using UnityEngine;

public class DivisionLeagueManager : MonoSingleton<DivisionLeagueManager>
{
    private List<DivisionLeagueAwardData> _awardDataList= null;
    private List<RewardItem> _rewardList = null;
    private int _prevWeekIdx;
    /// <summary>
    /// Set true only by GetLeagueClosedPopupIntent, and OnReset leaves it as it is.
    /// </summary>
    private bool isAlreadyShowAward = false;
    private DivisionRanking _lastWeekRanking;

    private DivisionRanking _ranking = null;
    private Dictionary<int, DivisionTopRanking> _topRanking = null;
    private DivisionTopRankingProfileData _myRankData;
    /// <summary>
    /// Stays -1 until a LoadTopRanking call succeeds.
    /// </summary>
    private int _topRankCount = -1;


    /// <summary>
    /// Null means no pending tier notice; otherwise holds new tier minus old tier, e.g. moving from
    /// tier 3 to tier 5 stores 2, and from 5 to 3 stores -2.
    /// </summary>
    private int? tierDelta;
    public event Action<int, int> DivisionChanged;
    public Dictionary<Int64, TotalWinCnt> LeagueTopInfo { get; private set; }
    public int TopRankCount { get { return _topRankCount; }  }

    #region
    /// <summary>
    /// Turns negative once the next week's start time has passed.
    /// </summary>
    public TimeSpan NextRankingRemainTime { get { return Constants.NextWeekDateTime.Subtract(Constants.UTCNow); } }
    public List<RewardItem> RewardList { get { return _rewardList; } }
    public List<DivisionLeagueAwardData> AwardList { get { return _awardDataList; } }
    public int PrevWeekIdx { get { return _prevWeekIdx; } }
    public bool IsLeagueReset { get { return DivisionLeagueTable.Instance.isRankingReset((int)Constants.CurWeekIdx); } }
    /// <summary>
    /// True only when the last-week load succeeded with both a ranking and a reward list, and the
    /// closed-league popup intent has not yet been taken.
    /// </summary>
    public bool IsPossiblePrevAward {get {return _lastWeekRanking != null && _rewardList != null && !isAlreadyShowAward; }}
    public DivisionRanking curRanking
    {
        get { return _ranking; }
        private set { _ranking = value; }
    }
    public bool IsEnterDivision { get { return _ranking != null && _ranking.MyData != null; } }
    public Dictionary<int, DivisionTopRanking> curTopRanking
    {
        get { return _topRanking; }
    }
    public DivisionTopRankingProfileData myTopRanking
    {
        get { return _myRankData; }
    }

    public DivisionRanking prevRanking { get { return _lastWeekRanking; } }
    /// <summary>
    /// Falls back to 0 when no ranking is loaded, so myTierImage then gives "Textures/league0";
    /// tier 4 gives "Textures/league4".
    /// </summary>
    public int myTierGrade { get { return curRanking != null ? curRanking.Tier : 0; } }
    public bool isBlindMatchOn { get; private set; }
    public string myTierImage
    {
        get
        {
            string value = LEAGUE_TEXTURE_PATH + myTierGrade;
            return value;
        }
    }

    public bool NotifyTierChange
    {
        get
        {
            return tierDelta != null && (int)tierDelta != 0;
        }
    }

    public static readonly int InvalidRank = -1;
    /// <summary>
    /// Built from a tick count in Init(Intent); it keeps its default value if only Init() runs.
    /// </summary>
    private System.DateTime weekIndexBaseDateTime;

    public DateTime WeekIndexBaseDataTime => weekIndexBaseDateTime;

    private readonly string LEAGUE_TEXTURE_PATH = "Textures/league";
    #endregion  

    /// <summary>
    /// Loads the current ranking and last week's result, but not the top ranking. LeagueTopInfo and
    /// the blind-match flag are set only by Init(Intent).
    /// </summary>
    public override void Init()
    {
        LoadRanking();
        LoadLastWeekLeague();
    }

    public override void Init(Intent it)
    {
        MarketingToolManager.instance.AddListener(this);
        // The intent is expected to carry DIVISION_RANKING, since its MyRank and MyData are read
        // right below without a null check.
        DivisionRanking diviRanking = it["DIVISION_RANKING"] as DivisionRanking;
        if (it.Contains("TOP_RECORD_INFO2"))
        {
            LeagueTopInfo = (Dictionary<Int64, TotalWinCnt>)it["TOP_RECORD_INFO2"];
        }
        else
        {
            LeagueTopInfo = new Dictionary<Int64, TotalWinCnt>();
        }

        // myPrevRanking is seeded from the same data as the new ranking, so the first comparison
        // shows no movement.
        myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(diviRanking.MyRank, diviRanking.MyData);
        // When no ranking was held before, this only stores it and raises no tier change. An empty
        // ranking (Count 0) is not stored at all.
        RefreshRankingList(diviRanking);
        

        // Blind match defaults to on when the intent does not carry the flag.
        if (it.Contains("BLINDMATCH_ON"))
            isBlindMatchOn = (bool)it["BLINDMATCH_ON"];
        else
            isBlindMatchOn = true;
        
        LoadTopRanking();
        LoadLastWeekLeague();

        // The intent must carry WEEK_INDEX_BASE_DATETIME as a long, which is read as DateTime
        // ticks.
        var value = (long)it["WEEK_INDEX_BASE_DATETIME"];
        weekIndexBaseDateTime = new System.DateTime(value);
    }

    public KeyValuePair<int, DivisionRankingProfileData> myPrevRanking { get; private set; }

    public delegate void OnDivisionLeagueLoadResult(MaldivesResult result);

    /// <summary>
    /// Only a successful load replaces the four last-week fields and invokes loadResult; on failure
    /// the old values stay and the callback is not called.
    /// </summary>
    public void LoadLastWeekLeague(OnDivisionLeagueLoadResult loadResult = null)
    {
        LoadPrevReward((result, rewardList, prevRankList, awardDataList, prevWeekIdx) =>
         {
             if (result.isSuccess)
             {
                 _awardDataList = awardDataList;
                 _lastWeekRanking = prevRankList;
                 _rewardList = rewardList;
                 _prevWeekIdx = prevWeekIdx;

                 if (loadResult != null)
                     loadResult.Invoke(result);
             }
         });
    }

    public void ShowLastWeekPopupInfo()
    {
        if (_lastWeekRanking == null || _rewardList == null)
            return;

        Intent it = new Intent();
        it["DIVISION_RANKING"] = _lastWeekRanking;
        it["DIVISION_REWARD"] = _rewardList;
        UIPopupUtil.ShowPopup("LeagueClosedPopup", it, true);
    }

    /// <summary>
    /// Returns null without setting the shown flag when last week's data is missing. Otherwise,
    /// taking the intent marks the award as shown.
    /// </summary>
    public Intent GetLeagueClosedPopupIntent()
    {
        if (_lastWeekRanking == null || _rewardList == null)
            return null;

        isAlreadyShowAward = true;

        Intent it = new Intent();
        it["DIVISION_RANKING"] = _lastWeekRanking;
        it["DIVISION_REWARD"] = _rewardList;

        return it;
    }


    public void ShowTierChangePopup()
    {
        Intent it = new Intent();
        // The cast needs tierDelta to hold a value, which is the case while NotifyTierChange is
        // true.
        it["CASE"] = (int)tierDelta;
        // The OK handler clears tierDelta, so the same tier change is not announced again.
        it.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction(OnTierChangeNotify));
        UIPopupUtil.ShowPopup("BoxGradePopup", it, true);
    }

    public void ShowWeekChangePopup()
    {
        var title = StringTable.Instance.GetItem("Popup_LeagueResetGuide_Title");
        var desc = StringTable.Instance.GetItem("Popup_LeagueResetGuide_Desc");

        // Confirming the popup restarts the game through its controller.
        UIPopupUtil.ShowCommonPopup(title, desc, true, () =>
        {
            TelteRexController.Instance.Restart();
        });
    }

    /// <summary>
    /// A null object or a missing key gives false, and the stored value must be a JSON bool for the
    /// cast to succeed.
    /// </summary>
    public static bool IsWeekChange(JsonData data)
    {
        var weekIdxChange = false;
        if (data != null && data.ContainsKey("CHANGE_WEEKIDX"))
            weekIdxChange = (bool)data["CHANGE_WEEKIDX"];
        return weekIdxChange;
    }

    private void OnTierChangeNotify()
    {
        tierDelta = null;
    }

    /// <summary>
    /// The rank comes from the caller because the profile data does not hold it; the type is fixed
    /// to the division league.
    /// </summary>
    public static TCRankingProfile TranslateRankingProfile(int ranking, DivisionRankingProfileData data)
    {
        TCRankingProfile d = new TCRankingProfile()
        {
            RankType = RankingType.DIVISION_LEAGUE,
            Country = data.COUNTRY,
            DisplayName = data.USER_NAME,
            Rank = ranking,
            Score = data.SCORE,
            ThumbnailUrl = data.THUMBNAIL_URL,
            MemberIdx = data.MEMBER_IDX,
        };
        return d;
    }

    public delegate void OnResultDivisionLeague(MaldivesResult result);
    public void LoadRanking(OnResultDivisionLeague result = null)
    {
        DivisionLeagueService.LoadDivisionLeague((load_result, divisionRanking) =>
        {
            if (load_result.isSuccess)
            {
                // The previous entry keeps the old ranking's rank and data before the new ranking
                // replaces it. On the first load, both come from the new ranking.
                if (_ranking != null)
                    myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(_ranking.MyRank, _ranking.MyData);
                else
                    myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(divisionRanking.MyRank, divisionRanking.MyData);
                // Assigned directly instead of through RefreshRankingList, so a tier change seen
                // here sets no tierDelta and raises no DivisionChanged.
                curRanking = divisionRanking;
            }
            // The caller's callback runs on failure as well, with the failed result.
            if (result != null)
                result.Invoke(load_result);
        });

    }

    public void GetDivisionRankingProfileData(Int64 targetMemberIdx, Action OnResult = null)
    {
        DivisionLeagueService.GetDivisionRankingProfileData(targetMemberIdx, (result, profileData) =>
        {
            // The fetched profile is merged into the current ranking only on success; OnResult is
            // called either way.
            if (result.isSuccess)
                UpdateRanking(profileData);
            if (OnResult != null)
                OnResult();
        });
    }

    /// <summary>
    /// Does nothing when no current ranking is loaded.
    /// </summary>
    public void UpdateRanking(DivisionRankingProfileData profileData)
    {
        if (curRanking == null)
            return;

        curRanking.Set(profileData);
    }

    private void LoadTopRanking()
    {
        DivisionLeagueService.LoadDivisionTopRanking((load_result, myRankData, rankingList, rankingTopCount) =>
        {
            if (load_result.isSuccess)
            {
                _myRankData = myRankData;
                _topRanking = rankingList;
                _topRankCount = rankingTopCount;
            }
        });
    }

    public void RefreshMyRanking()
    {
        if(_ranking != null)
        {
            myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(_ranking.MyRank, _ranking.MyData);
        }
    }

    public void RefreshRankingList(DivisionRanking newRanking)
    {
        // A null or empty ranking keeps the current one and reports no change.
        if (newRanking == null || newRanking.Count == 0)
            return;

        var prevRanking = curRanking;
        curRanking = newRanking;

        if (prevRanking != null)
        {
            var prevTier = prevRanking.Tier;
            var curTier = curRanking.Tier;
            if (curTier != prevTier)
            {
                // Example: a previous tier of 2 and a new tier of 1 store -1, and listeners
                // receive (2, 1).
                tierDelta = curTier - prevTier;
                if (DivisionChanged != null)
                    DivisionChanged(prevTier, curTier);
            }
        }
    }

    public void LoadPrevReward(DivisionLeagueService.OnLoadPrevReward result)
    {
        DivisionLeagueService.LoadPrevReward(result);
    }

    /// <summary>
    /// Clears only the current ranking and the pending tier notice. Last week's data, the top
    /// ranking and myPrevRanking are kept.
    /// </summary>
    public override void OnReset()
    {
        _ranking = null;
        tierDelta = null;
    }

    public DivisionRankingProfileData GetProfileData(Int64 memeberIdx)
    {
        return null;
    }

    public DivisionRankingProfileData GetCurrentRanking(Int64 memberIdx)
    {
        if (curRanking == null)
            return null;

        var data = curRanking.Get(memberIdx);
        return data;
    }

    /// <summary>
    /// Reads Tierrank from last week's or this week's ranking. It returns InvalidRank (-1) when
    /// that ranking is not loaded or the member is not in it.
    /// </summary>
    public int GetRank(Int64 memberIdx, bool isPrevRank)
    {
        DivisionRanking divisionRanking = null;
        if (isPrevRank)
            divisionRanking = _lastWeekRanking;
        else
            divisionRanking = _ranking;

        if (divisionRanking == null)
            return InvalidRank;

        var profileData = divisionRanking.Get(memberIdx);
        if( profileData != null)
            return profileData.Tierrank;

        return InvalidRank;
    }

    public string GetRankBackSpriteName (int rank)
    {
        return string.Format("TCH_CommonGUI_ico_{0}", rank.ToString());
    }

    /// <summary>
    /// Copies the current country, thumbnail and name into the three cached records of the player,
    /// skipping any that are null, so those lists match the changed profile without reloading.
    /// </summary>
    public void OnProfileChange()
    {
        if (this.myPrevRanking.Value != null)
        {
            this.myPrevRanking.Value.COUNTRY = PCDataManager.instance.Country;
            this.myPrevRanking.Value.THUMBNAIL_URL = PCDataManager.instance.ThumbnailUrl;
            this.myPrevRanking.Value.USER_NAME = PCDataManager.instance.userName;
        }

        if (curRanking != null && curRanking.MyData != null)
        {
            DivisionRankingProfileData myData = curRanking.MyData;
            myData.COUNTRY = PCDataManager.instance.Country;
            myData.THUMBNAIL_URL = PCDataManager.instance.ThumbnailUrl;
            myData.USER_NAME = PCDataManager.instance.userName;
        }

        if (myTopRanking != null)
        {
            myTopRanking.COUNTRY = PCDataManager.instance.Country;
            myTopRanking.THUMBNAIL_URL = PCDataManager.instance.ThumbnailUrl;
            myTopRanking.USER_NAME = PCDataManager.instance.userName;
        }

        
    }

    /// <summary>
    /// Returns the first award whose MemberIdx matches. It gives false with null when awards are
    /// not loaded or no entry matches.
    /// </summary>
    public bool FindAwardData(Int64 idx, out DivisionLeagueAwardData data)
    {
        if (AwardList == null)
        {
            data = null;
            return false;
        }

        data = AwardList.Find((o) => { return o.MemberIdx == idx; });
        return data != null;
    }

}
