/*
 * Draws one row of a ranking list from a TCRankingProfile: picture, flag, name, score, greeting,
 * rank and background. OnCreate stores the profile first, because GetScoreString, SetBackground
 * and OnUserProfileClick all read it.
 */
using UnityEngine;
using Evdebex.GameItem;
using Evdebex.StringTable;

public class UIRankChangeItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _thumbnail;

    [SerializeField]
    private UISprite _countryImage;

    [SerializeField]
    private UILabel _userName;

    [SerializeField]
    private UILabel _score;

    [SerializeField]
    private UILabel _reply;

    [SerializeField]
    private UISprite _rankIcon;

    [SerializeField]
    private UILabel _rank;

    [SerializeField]
    private UISprite _background;

    [SerializeField]
    private UIGloveSlotData _uiGearData;

    private TCRankingProfile _rankData;

    private const int RaritySize = 0x4F;

    /// <summary>
    /// Ranks 1 to 3 show an icon; higher ranks show a numeric label instead.
    /// </summary>
    public void OnCreate(TCRankingProfile profile)
    {
		_rankData = profile;
		_thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
		_countryImage.SetFlagImage(_rankData.Country);
		_userName.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _rankData.DisplayName);
		_score.text = GetScoreString(_rankData.RankType);
		_reply.text = StringTableExtension.GetReplyString(_rankData.Reply, "Popup_CommonRank_SocialGraph_GreetingColor");
		_rank.cachedGameObject.SetActive(_rankData.Rank > 3);
		// This reads the active state just set on the rank label, so it must stay after that line.
		// Rank 2 shows the icon and hides the label; rank 7 shows the label and hides the icon.
		_rankIcon.cachedGameObject.SetActive(!_rank.gameObject.activeSelf);
		_rankIcon.spriteName = Constants.GetRankingIconName(_rankData.Rank);
		_rankIcon.ResetAspectRatio();
		_rank.text = string.Empty;
		if (_rankData.Rank > 3)
		{
			_rank.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_Ranking", _rankData.Rank);
		}
		SetBackground();
    }

    private void InitGloveData(GearItemData itemData, GearItem item)
    {
        if (_uiGearData != null)
        {
            _uiGearData.Init(itemData, item, true, true);
        }
    }

    /// <summary>
    /// Picks the score format key by ranking type, looter league or division league, and formats
    /// the score with n0 digit grouping.
    /// </summary>
    protected string GetScoreString(RankingType type)
    {
        string formatKey = string.Empty;
        if (type == RankingType.LOOTER_LEAGUE)
        {
            formatKey = "Popup_LooterLeagueRank_SocialGraph_ScoreColor";
        }
        else
        {
            if (type == RankingType.DIVISION_LEAGUE)
            {
                formatKey = "Popup_ChampionLeagueRank_SocialGraph_ScoreColor";
            }
        }
        return StringTable.Instance.Format(formatKey, _rankData.Score.ToString("n0"));
    }

    public void SetBackground()
    {
        if (this._background != null)
        {
            // The player's own row gets the MyList frame, matched by member index; every other row
            // gets the UserList frame.
            if (this._rankData.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            {
                this._background.spriteName = "TCH_CommonGUI_btn_frm_MyList_on";
            }
            else
            {
                this._background.spriteName = "TCH_CommonGUI_btn_frm_UserList_on";
            }
        }
    }

    public void OnUserProfileClick()
    {
        // The profile opens only in GameResult mode, where the current mode is cast to
        // GameResultMode.
        if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.GameResult))
        {
            (MonoSingleton<GameManager>.instance.curGameMode as GameResultMode).OnShowUserProfile(this._rankData.MemberIdx);
        }
    }
}
