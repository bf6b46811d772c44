/*
 * Fills one leaderboard row with rank, picture, flag, name, score, tier image and rank change,
 * from one of four sources: a trophy ranking profile, the division's top ranker, a knockout
 * ranking entry or the player's own knockout entry. Each InitListItem overload stores a member
 * index and the owning UILeaderBoard, then sends display values through SetListItem. When the
 * stored index is the player's, SetListItem uses the player's own picture, flag and name. The
 * knockout overloads also show a percentile rate and hide the picture and rank-change parts.
 * SetChangeRankSprite, MyListItem and Empty are separate public entry points, and OnClickHome
 * sends the stored member index back to the leaderboard.
 */
using Evdebex;
using Evdebex.Rewards;
using Evdebex.Tutorial;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Common;
using Evdebex.DivisionLeague;
using Evdebex.Event;
using Evdebex.KnockOutGame;

using UnityEngine;
using System.Collections.Generic;
using Evdebex.MatchRound;
using Champion.UI;

public class UILeaderBoardListItem : MonoBehaviour 
{
    /// <summary>
    /// The values are used as indices into listChangeRank, so that list's sprites must follow this
    /// same order.
    /// </summary>
    private enum eChangeRank
    {
        doubleUp=0,
        up,
        doubleDown,
        down,
        equal,
    }

    #region Const
    [SerializeField]
    private static int doubleUp_Value = 20;   
    #endregion

    #region Variables

    /// <summary>
    /// Set only by the trophy profile overload; SetTierImage does nothing while it is null.
    /// </summary>
    private TCRankingProfile rankData;
    /// <summary>
    /// The member shown in this row; SetListItem compares it with the player, and OnClickHome sends
    /// it to the leaderboard.
    /// </summary>
    private long memberIdx;

    [Header("[ScrollItem Info]")]
    [SerializeField]
    private UISprite myRankingSprite;
    [SerializeField]
    private UILabelHelper myRankingLabel;
    [SerializeField]
    private UITexture myImg;
    [SerializeField]
    private UISprite myImageBack;
    [SerializeField]
    private UILabel myNickName;
    [SerializeField]
    private UILabelHelper myTrophy;
    [SerializeField]
    private UISprite myCountry;
    [SerializeField]
    private UILabel changeRankLabel;
    [SerializeField]
    private UILabelHelper rankRate;
    [SerializeField]
    private UIButton rankerMatchBtn;

    private UILeaderBoard leaderBoard;

    [SerializeField]
    private GameObject tweenTarget;

    [SerializeField]
    private UISprite highlight;

    [SerializeField]
    private List<UISprite> listRank = new List<UISprite>();
    [SerializeField]
    private List<UISprite> listChangeRank = new List<UISprite>();

    [SerializeField]
    private UITexture tierTexture;

    [SerializeField]
    private UILeagueTopInfo topInfo;
    #endregion

    #region Properties
    public TCRankingProfile TCrankData
    {
        get { return rankData; }
    }


    #endregion

    #region Initialize & Update UIListItem
    //TC 리스트 할당
    public void InitListItem(TCRankingProfile profile, UILeaderBoard target, bool isShowRankerMatchButton, bool isRankerMatchButtonDisabled)
    {
        if (profile == null)
            return;

        this.leaderBoard = target;

        rankData = profile;
        memberIdx = profile.MemberIdx;

        if (topInfo != null)
        {
            topInfo.Set(profile.MemberIdx);
        }

        SetRankerMatchBtn(isShowRankerMatchButton, isRankerMatchButtonDisabled);

        // By this point memberIdx already holds this profile's member, so the self check in
        // SetListItem applies to this row.
        SetListItem( profile.Rank, profile.ThumbnailUrl, profile.Country, profile.DisplayName, profile.Score );
    }

    public void InitListItem(UILeaderBoard target, DivisionTopRankingProfileData topRank)
    {
        //1위가 없을때 내정보 보여준다
        if (topRank == null)
        {
            var pcData = MonoSingleton<PCDataManager>.instance;
            // Rank 0 makes SetRankingSprite clear the rank label and hide the medal sprites, and
            // the score shows as 0.
            SetListItem(0, pcData.ThumbnailUrl, pcData.Country, pcData.userName, 0);

            if (topInfo != null)
            {
                topInfo.Set(pcData.MEMBER_IDX);
            }

            return;
        }

        this.leaderBoard = target;

        memberIdx = topRank.MEMBER_IDX;

        // rankData is not set on this path, so SetListItem's SetTierImage leaves the tier image as it is.
        SetListItem( topRank.TODAY_RANK, topRank.THUMBNAIL_URL, topRank.COUNTRY, topRank.USER_NAME, topRank.SCORE );
    }

    public void InitListItem(KnockOutRankingInfo knockoutRankinginfo, int rankTotal, UILeaderBoard target)
    {
        if (knockoutRankinginfo == null)
            return;

        // Knockout entries carry no picture URL, so null is passed and SetListItem skips the
        // thumbnail for other members.
        SetListItem(
            knockoutRankinginfo.TODAY_RANK,
            null,
            knockoutRankinginfo.NATION_ID,
            knockoutRankinginfo.NAME,
            knockoutRankinginfo.SCORE );

        if (topInfo != null)
        {
            topInfo.Set(knockoutRankinginfo.MEMBER_IDX);
        }

        int currRank = knockoutRankinginfo.TODAY_RANK;
        // The rate is the rank as a percentage of rankTotal; for example, rank 5 of 200 gives 2.5
        // before GetRateToString formats it.
        string ranking = this.GetRateToString(currRank, rankTotal);
        rankRate.DoRefresh(ranking);

        this.leaderBoard = target;

        memberIdx = knockoutRankinginfo.MEMBER_IDX;

        //이미지
        myImg.gameObject.SetActive(false);

        myImageBack.gameObject.SetActive(false);

        changeRankLabel.gameObject.SetActive(false);

        for ( int i = 0 ; i < listChangeRank.Count ; i++ )
        {
            listChangeRank[i].gameObject.SetActive(false);
        }
    }

    public void InitListItem(KnockOutMyRankingInfo knockoutMyRankinginfo, UILeaderBoard target)
    {
        var pcData = MonoSingleton<PCDataManager>.instance;

        // A missing entry counts as unranked: rank, score and total become 0, and a zero total
        // turns the rate into a dash.
        int rank = knockoutMyRankinginfo == null ? 0 : knockoutMyRankinginfo.TODAY_RANK;
        string imageURL = null;
        string nation = pcData.Country;
        string name = pcData.userName;
        long score = knockoutMyRankinginfo == null ? 0 : knockoutMyRankinginfo.SCORE;
        int totalCount = knockoutMyRankinginfo == null ? 0 : knockoutMyRankinginfo.TOTALCOUNT;

        string ranking = this.GetRateToString(rank, totalCount);
        rankRate.DoRefresh(ranking);

        if (topInfo != null)
        {
            topInfo.Set(pcData.MEMBER_IDX);
        }

        this.leaderBoard = target;

        memberIdx = pcData.MEMBER_IDX;

        //이미지
        myImg.gameObject.SetActive(false);

        myImageBack.gameObject.SetActive(false);

        changeRankLabel.gameObject.SetActive(false);

        for ( int i = 0 ; i < listChangeRank.Count ; i++ )
        {
            listChangeRank[i].gameObject.SetActive(false);
        }

        SetListItem( rank, imageURL, nation, name, score );
    }

    #endregion

    #region Check Variables
    //순위 정보
    private void SetListItem(int ranking, string thumbnail, string country, string name, long score)
    {
        PCDataManager pcdata = MonoSingleton<PCDataManager>.instance;

        // For the player's own row, PCDataManager's picture, flag and name replace the values
        // passed in.
        if (pcdata.IsMyself(this.memberIdx))
        {
            SetThumbnailImage(pcdata.ThumbnailUrl);
            SetFlagImage(pcdata.Country);
            SetNickName(pcdata.userName);
        }
        else
        {
            //PlayerPlot에는 탑관련 정보가 없기때문에 이미지 없을수 있음
            if (!string.IsNullOrEmpty(thumbnail))
            {
                SetThumbnailImage(thumbnail);
            }

            SetFlagImage(country);
            SetNickName( name );
        }
        SetRankingSprite( ranking );
        SetTrophyScore( score );

        // Runs on every path, but only the trophy profile overload stores the rankData it needs.
        SetTierImage();

        if (topInfo != null)
        {
            topInfo.Set(this.memberIdx);
        }
    }

    private string GetRateToString(int num, int total)
    {
        double ret = 0;
        if (total > 0) ret = ((float)num / (float)total) * 100f;

        string retStr = (ret > 0) ? MathExt.Ceiling(ret, 2).ToString() : "-";

        return retStr;
    }

    //랭킹순위 스프라이트 
    private void SetRankingSprite(long ranking)
    {
        // Zero or negative ranks mean unranked: the label is cleared and every medal sprite is
        // hidden.
        if (myRankingLabel == null || myRankingSprite == null || ranking <= 0)
        {
            myRankingLabel.DoRefresh(string.Empty);

            for ( int i = 0; i < listRank.Count; i++ )
            {
                listRank[i].gameObject.SetActive(false);
            }
            return;
        }

        for ( int i = 0; i < listRank.Count; i++ )
        {
            listRank[i].gameObject.SetActive( false );
        }

        // Ranks 1 to 3 show the matching medal sprite instead of the number when listRank has that
        // many entries, so rank 2 shows listRank[1]; higher ranks show the number in the label.
        if (ranking <= 3 && ranking <= this.listRank.Count)
        {
            int index = ((int)ranking) - 1;

            this.listRank[index].gameObject.SetActive(true);
            myRankingLabel.gameObject.SetActive(false);
        }
        else if (ranking > 0)
        {
            myRankingLabel.gameObject.SetActive(true);
            myRankingLabel.DoRefresh(ranking);
        }
    }

    //프로필 image
    private void SetThumbnailImage(string thumbnailUrl)
    {
        if (myImg != null)
        {
            MarlboroExtension.SetThumbnailImage(this, myImg, thumbnailUrl);
        }
    }


    //국기 이미지
    private void SetFlagImage(string country)
    {
        // A country that myCountry.Exist rejects leaves the current flag in place.
        if (myCountry != null && myCountry.Exist(country))
        {
            myCountry.SetFlagImage( country );
        }
    }

    //닉네임
    private void SetNickName(string name)
    {
        // An empty name leaves the current text untouched.
        if (myNickName != null && !string.IsNullOrEmpty(name))
        {
            myNickName.text = name;
        }
    }

    //트로피 갯수
    private void SetTrophyScore( long score )
    {
        if (myTrophy != null && !string.IsNullOrEmpty( score.ToString() ))
        {
            myTrophy.Text = score.ToString();
        }

    }

    private void SetTierImage()
    {
        if (tierTexture != null && this.rankData != null)
        {
            // The tier is looked up from the trophy score cast to int, with 0 as the second
            // argument.
            TierData data = BaseTable<int, TierData, TierContainer, TierTable>.Instance.GetBoxData((int)this.rankData.Score, 0);
            tierTexture.SetTexture(data.TierImage);
        }
    }

    private void SetRankerMatchBtn(bool showRankerMatch, bool disableRankerMatch)
    {
        if (rankerMatchBtn != null)
        {
            // The disabled state is applied only when the button is shown.
            rankerMatchBtn.gameObject.SetActive(showRankerMatch);
            if (showRankerMatch)
            {
                RankerMatchButtonDisabled(disableRankerMatch);
            }
        }
    }
    #endregion

    #region BlankList Item 
    //인원이 5명미만인 경우 빈 정보을 입력한다.         
    public void Empty( long mamberIDX )
    {
        // The rank comes from DivisionLeagueManager for the given member; the empty strings and
        // zero then go through the usual setters, which skip the flag and name on empty input and
        // show a score of 0.
        int rank = MonoSingleton<DivisionLeagueManager>.instance.GetRank( mamberIDX, false );
        SetRankingSprite( rank );
        SetThumbnailImage( string.Empty );
        SetFlagImage( string.Empty );
        SetNickName( string.Empty );
        SetTrophyScore( 0 );
    }

    #endregion
    public void RankerMatchButtonDisabled(bool isDisabled)
    {
        rankerMatchBtn.isEnabled = !isDisabled;
    }

    public void SetChangeRankSprite(float yesterDay_Rank, float today_Rank,float total_count)
    {
        if (changeRankLabel == null || listChangeRank.Count == 0)
            return;

        for ( int i = 0; i < listChangeRank.Count; i++ )
        {
            listChangeRank[i].gameObject.SetActive( false );
        }

        int indexValue = 0;
        int change_RankValue = 0;
        // A previous rank of 0 or less means there was no rank yesterday, and it counts as no
        // change.
        if (yesterDay_Rank > 0)
        {
            // Lower rank numbers are better, so a positive difference is a climb: yesterday 50 and
            // today 25 give 25, which reaches 20 and picks doubleUp.
            change_RankValue = (int) (yesterDay_Rank-today_Rank);
        }
        else
        {
            change_RankValue = 0;
        }

        string rankText = "-";

        if (change_RankValue > 0)
        {
            // The shown number is capped at 999 places, but the sprite choice uses the uncapped
            // value.
            rankText = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_LeaderBoard_TotalRankUp_Color"), Mathf.Min(change_RankValue,999));
            indexValue = (int)eChangeRank.up;
            
            if (change_RankValue >= doubleUp_Value)
            {
                indexValue = (int)eChangeRank.doubleUp;
            }
        }
        else if (change_RankValue < 0)
        {
            // Made positive so the same threshold check works for drops; yesterday 10 and today 15
            // give 5, which picks down.
            change_RankValue = change_RankValue * -1;

            rankText = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_LeaderBoard_TotalRankDown_Color"), Mathf.Min(change_RankValue,999));
            indexValue = (int)eChangeRank.down;
            if (change_RankValue >= doubleUp_Value)
            {
                indexValue = (int)eChangeRank.doubleDown;
            }
        }
        else if (change_RankValue == 0)
        {
            indexValue = (int)eChangeRank.equal;
        }

        double ret = 0;
        // Today's rank as a percentage of the total, formatted the same way as in GetRateToString.
        if (total_count > 0) ret = (today_Rank /total_count ) * 100f;

        string retStr = (ret > 0) ? MathExt.Ceiling(ret, 2).ToString() : "-";
        rankRate.DoRefresh(retStr);

        changeRankLabel.text = rankText;
        // listChangeRank needs at least five sprites, since the index can reach equal.
        listChangeRank[indexValue].gameObject.SetActive(true);
    }

    public void MyListItem(bool isMyListItem)
    {
        if( isMyListItem)
        {
            highlight.gameObject.SetActive(true);
        }
        else
        {
            highlight.gameObject.SetActive(false);
        }
    }

    #region OnClick Icon
    public void OnClickHome()
	{
        if( leaderBoard != null )
        {
            leaderBoard.OnClickHome(memberIdx);
        }
	}
	#endregion
}
