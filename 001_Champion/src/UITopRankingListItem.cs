/*
 * Fills one row of a division top-ranking list from a DivisionTopRankingProfileData record: name,
 * greeting, score, flag, thumbnail, rank, percentile, day-over-day change and row style.
 * InitListItem must run first. It stores the record, parent tab and scroll view, and the helpers
 * it calls read those fields. The recycling scroll view reuses rows, so each call overwrites the
 * previous record and cancels pending thumbnail coroutines. Click handlers report profile
 * selections to the parent tab through SendMessage and open a glove detail popup.
 */
using System.Collections;
using Evdebex.DivisionLeague;
using TelteRex;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Constants;


public class UITopRankingListItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _userThumbnail;

    [SerializeField]
    private UISprite _userCountry;

    [SerializeField]
    private UILabel _userName;

    [SerializeField]
    private UILabel _userReply;

    [SerializeField]
    private UIGloveSlotData _userGlove;

    [SerializeField]
    private UILabel _userScore;

    [SerializeField]
    private UISprite _rankIcon;

    [SerializeField]
    private UISprite _rankRise;

    [SerializeField]
    private UILabelHelper _ranking;

    [SerializeField]
    private UILabelHelper _rankRatio;

    [SerializeField]
    private UILabelHelper _rankGap;

    [SerializeField]
    private UISprite _backGround;


    /// <summary>
    /// Receives SelectItemIndex and the OnUserClick message when this row is clicked.
    /// </summary>
    private UITabPanel _parent;
    private DivisionTopRankingProfileData _rankData;
    private UIRecyclingScrollView _scrollView;
    
    /// <summary>
    /// Position of this record in the current tier list, handed back to the parent on click.
    /// </summary>
    private int _logIndex;
    /// <summary>
    /// Non-null while a deferred DelayThumbnail load may still be waiting.
    /// </summary>
    private Coroutine _thumbnail;

    /// <summary>
    /// A TODAY_RANK of 0 marks an entry with no rank today.
    /// </summary>
    private bool IsRegister
    {
        get
        {
            if (_rankData == null)
                return false;

            return _rankData.TODAY_RANK != 0;
        }
    }

    /// <summary>
    /// A YESTERDAY_RANK of 0 means the user had no rank yesterday.
    /// </summary>
    private bool IsNewEntry
    {
        get
        {
            if (_rankData == null)
                return false;

            return _rankData.YESTERDAY_RANK == 0;
        }
    }

    /// <summary>
    /// A positive gap means the rank improved: yesterday 10 and today 7 gives 3, and an unranked
    /// entry gives 0.
    /// </summary>
    private int rankingGap
    {
        get
        {
            if (_rankData == null || !IsRegister)
                return 0;

            // A new entry counts as having been last yesterday; with TOTAL_USER_COUNT 500 and
            // TODAY_RANK 120 the gap is 380.
            int newYesterdayRank = IsNewEntry ? _rankData.TOTAL_USER_COUNT : _rankData.YESTERDAY_RANK;
            return newYesterdayRank - _rankData.TODAY_RANK;
        }
    }

    public void InitListItem(DivisionTopRankingProfileData rankData, UITabPanel parent, UIRecyclingScrollView scrollView, int index)
    {
        // A null record returns early and leaves the row showing its previous data.
        if (rankData == null)
            return;

        _rankData = rankData;
        _parent = parent;
        _scrollView = scrollView;
        _logIndex = index;
        
        // The order is not free: LoadThumbnail reads _scrollView and _rankData, which are assigned
        // just above.
        InitUserData();
        LoadThumbnail();
        InitRankData();
        InitUIData();
    }

    private void InitUserData()
    {
        // This call has no null check, so _userCountry must be assigned; the three labels are
        // optional.
        _userCountry.SetFlagImage(_rankData.COUNTRY);
        if (_userName != null)
        {
            _userName.text = Evdebex.StringTable.StringTable.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _rankData.USER_NAME);
        }
        if (_userReply != null)
        {
            _userReply.text = Evdebex.StringTable.StringTable.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", _rankData.REPLY);
        }
        if (_userScore != null)
        {
            _userScore.text =  Evdebex.StringTable.StringTable.Instance.Format("Popup_CommonRank_SocialGraph_Ranking", _rankData.SCORE);
        }        
    }

    private void InitRankData()
    {
        // The top three get an icon instead of numeric text; a rank of 0 also falls in this range.
        bool isRankerRange = (_rankData.TODAY_RANK <= 3);

        SetRankIcon(isRankerRange, _rankData.TODAY_RANK);
        SetRankText(!isRankerRange, _rankData.TODAY_RANK);

        if (_rankRatio != null)
        {
            // Formatted to one decimal, for example "2.3".
            _rankRatio.DoRefresh(GetRankRatio().ToString("F1"));
        }

        if (_rankGap != null)
        {
            _rankGap.DoRefresh(rankingGap);
        }

        if (_rankRise != null)
        {
            _rankRise.spriteName = GetAdvanceRatio().GetAdvanceRatioImage();
        }
    }

    private void InitUIData()
    {
        string makeName = _rankData.MEMBER_IDX == MonoSingleton<PCDataManager>.instance.MEMBER_IDX ? "MyList" : "UserList";
        SetButtonSprite(makeName);
    }

    private void LoadThumbnail()
    {
        // Stops coroutines started by name on this behaviour, so a load for the row's previous
        // record cannot finish after it is reused.
        StopCoroutine("DownloadUITexture");
        if (_thumbnail != null)
        {
            StopCoroutine("DelayThumbnail");
            _thumbnail = null;
        }

        // The default picture stays visible until the real one has loaded.
        _userThumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
        // While the list is still coasting, the picture load is deferred.
        if (_scrollView.isMomentum)
        {
            _thumbnail = StartCoroutine("DelayThumbnail");
        }
        else
        {
            _userThumbnail.SetProfilePicture(this, _rankData.THUMBNAIL_URL);
        }
    }

    IEnumerator DelayThumbnail()
    {
        // Waits frame by frame until the scroll stops or the scroll view is gone, then waits
        // another 0.25 seconds before loading.
        while (_scrollView != null && _scrollView.isMomentum)
        { 
            yield return null;
        }

        yield return YieldInstructionCache.WaitForSeconds(0.25f);
        _userThumbnail.SetProfilePicture(this, _rankData.THUMBNAIL_URL);
    }

    private void SetRankIcon(bool active, int ranking)
    {
        if (_rankIcon == null)
            return;

        // The sprite name is set even when the icon is hidden.
        _rankIcon.cachedGameObject.SetActive(active);
        _rankIcon.spriteName = Constants.GetRankingIconName(ranking);
    }

    private void SetRankText(bool active, int ranking)
    {
        if (_ranking == null)
            return;

        _ranking.DoRefresh(ranking.ToString());
        _ranking.gameObject.SetActive(active);
    }

    private void SetButtonSprite(string param)
    {
        // The button is optional; the background sprite is set in either case.
        var button = GetComponent<TCImageButton>();

        string normalImage = string.Format("TCH_CommonGUI_btn_frm_{0}_on", param);
        string pressedImage = string.Format("TCH_CommonGUI_btn_frm_{0}_down", param);
        _backGround.spriteName = normalImage;

        if (button != null)
        {
            button.normalSprite = normalImage;
            button.pressedSprite = pressedImage;   // 컬러 변경으로 없애려 했던 pressed 이미지는 누를 시 회색으로 바뀌는 TCImageButton의 기본 세팅 때문에 원복하기로 함
            button.gameObject.SetActive(false);
            button.gameObject.SetActive(true);  // 변경된 이미지를 적용하기 위해 다시 set
            button.isEnabled = true;
        }
    }

    //랭킹 비율을 소수점 한자리수(반올림)로 사용하므로, 0.1 단위로 반올림하려 있음
    private float GetRankRatio()
    {
        // Example: rank 7 of 300 gives 2.333; dividing by 0.1 gives 23.33, which rounds to 23, and
        // 23 times 0.1 gives 2.3.
        float result = (float)_rankData.TODAY_RANK / (float)_rankData.TOTAL_USER_COUNT * 100;
        return Mathf.Round(result/0.1f) * 0.1f;
    }

    // 현재랭킹이 등록된 상태고, 순위 갭이 전일 대비 0일 때 같음, 전일 순위 - 표기범위 상수 보다 크면 상승, 반대면 하강
    private eAdvanceRatio GetAdvanceRatio()
    {
        // Threshold that separates a large rise or fall from an ordinary one.
        int RF_RANKING_GAP_VIEW = (int)Evdebex.Constants.ConstantTable.Instance.Get(ConstantsType.RF_RANKING_GAP_VIEW);
        int yesterdayRank = IsNewEntry ? _rankData.TOTAL_USER_COUNT : _rankData.YESTERDAY_RANK;

        //순위 변동 없을 때 or 전일 참가 기록 없는 유이지만, 현재 참가 상태가 아닌 경우
        if (rankingGap == 0)
            return eAdvanceRatio.Equal;

        //상승 
        if (_rankData.TODAY_RANK < yesterdayRank)
            return _rankData.TODAY_RANK + RF_RANKING_GAP_VIEW < yesterdayRank ? eAdvanceRatio.UpperLimitAdvance : eAdvanceRatio.Advance;

        //하강
        else
            return _rankData.TODAY_RANK > yesterdayRank + RF_RANKING_GAP_VIEW ? eAdvanceRatio.LowerLimitFallen: eAdvanceRatio.Fallen;
    }

    public void OnUserClick()
    {
        // Clicking one's own row shows an explanatory popup instead of opening a profile.
        if (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == _rankData.MEMBER_IDX)
        {
            UIPopupUtil.ShowCommonPopup(Evdebex.StringTable.StringTable.Instance.GetItem("Popup_CannotShowMyProfile_Title"),
                                        Evdebex.StringTable.StringTable.Instance.GetItem("Popup_CannotShowMyProfile_Desc"), true);
            return;
        }


        if (_parent != null)
        {
            _parent.SelectItemIndex = _logIndex;
            // SendMessage calls OnUserClick on every MonoBehaviour of the parent's GameObject that
            // defines it, such as UITopRankingRecordTab.OnUserClick(long).
            _parent.SendMessage("OnUserClick", _rankData.MEMBER_IDX);
        }
    }

    public void OnGloveClick()
    {
        if (_rankData == null)
            return;

        // Only the IS_PLAYER flag is passed to the popup; no other record data is passed.
        bool isPlayer = _rankData.MEMBER_IDX == MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
        Intent it = new Intent();
        it.AddIntentData("IS_PLAYER", isPlayer);
        UIPopupUtil.ShowPopup("UIGloveDetailPopup", it);
    }
}
