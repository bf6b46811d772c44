/*
 * Shows last week's division league standings in a recycling scroll list. It also shows the
 * player's division emblem, the member count and one reward item. UILastWeekLeaguePopup reads the
 * ranking and reward list from the Intent in OnCreate. It gives the scroll view a callback that
 * builds each row's profile from the ranking by index, then scrolls to a requested row or to the
 * player's own row. Each UILastWeekLeagueListItem fills its row from that profile and holds back
 * the thumbnail while the list is still moving. A tap on another user goes back to the popup by
 * SendMessage, and the popup opens that user's profile and closes itself.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Champion;
using Champion.UI;

using Evdebex;
using Evdebex.StringTable;
using Evdebex.Achievement;
using Evdebex.Xml;
using Evdebex.DivisionLeague;
using Evdebex.Rewards;

using LocalizedStrings = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

public class UILastWeekLeagueListItem : MonoBehaviour {

    [SerializeField] UITexture	_thumbnail;
    [SerializeField] UISprite 	_countryImage;
    [SerializeField] UILabel 	_userName;
    [SerializeField] UILabel	_score;
    [SerializeField] UILabel	_reply;
    [SerializeField] UISprite   _rankIcon;
    [SerializeField] UILabel    _rank;
    [SerializeField] UISprite   _background;
    [SerializeField] UISprite   _profileBackSprite;
    [SerializeField] UIGloveSlotData _uiGearData;

    /// <summary>
    /// Null until the first InitListItem call, so it tells a row's first binding apart from a reuse
    /// for another entry.
    /// </summary>
    TCRankingProfile _rankData;
    UIPopupActivity _panel;
    UIRecyclingScrollView _targetScrollView;

    /// <summary>
    /// Handle of a running DelayThumbnail coroutine. It is cleared when the row is rebound.
    /// </summary>
    Coroutine _delayThumbnail;

    private int _logIndex = 0;

#region Properties
    public TCRankingProfile rankData { get { return _rankData; } }
    /// <summary>
    /// Waits frame by frame while the scroll view still has momentum, then another 0.25 s, so the
    /// picture is requested only once scrolling settles. With no scroll view it goes straight to
    /// the fixed wait.
    /// </summary>
    private IEnumerator DelayThumbnail()
    {
        while (_targetScrollView != null && _targetScrollView.isMomentum)
        {
            yield return null;
        }
        yield return YieldInstructionCache.WaitForSeconds(0.25f);

        _thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
    }
#endregion

#region Public
    /// <summary>
    /// Called from the scroll view's fill callback each time this row object is bound to a ranking
    /// entry. The index is zero-based.
    /// </summary>
    public void InitListItem( TCRankingProfile profile, UIPopupActivity panel, UIRecyclingScrollView scrollView, int index) {
        // On the first binding the thumbnail block below is skipped, and the picture is left to
        // OnCreateCompleted. On later bindings the row is being reused for a different user.
        bool init = (_rankData == null);
        _rankData = profile;
        _targetScrollView = scrollView;
        _panel = panel;
        _logIndex = index;

        if (!init)
        {
            // Ends the picture work queued for the previous entry and puts back the default
            // texture, so the old user's picture does not stay on the reused row.
            StopCoroutine("DownloadUITexture");
            if (_delayThumbnail != null)
            {
                StopCoroutine("DelayThumbnail");
                _delayThumbnail = null;
            }
            _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;

            // A still list loads the picture at once. A gliding list defers it through
            // DelayThumbnail, so fast scrolling does not start a request for every row passed.
            if (!scrollView.isMomentum)
            {
                _thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
            }
            else
            {
                _delayThumbnail = StartCoroutine("DelayThumbnail");
            }
        }

        _countryImage.SetFlagImage(_rankData.Country);

        _userName.text = LocalizedStrings.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _rankData.DisplayName);
        _score.text       = LocalizedStrings.Instance.Format("Popup_ChampionLeagueRank_SocialGraph_ScoreColor", _rankData.Score.ToString("n0"));
        
        RefreshReply();

        // Ranks 1 to 3 get a numbered back sprite, e.g. rank 2 uses "TCH_CommonGUI_ico_2". Higher
        // ranks hide it.
        if (_rankData.Rank <= 3)
        {
            _profileBackSprite.cachedGameObject.SetActive(true);
            _profileBackSprite.spriteName = "TCH_CommonGUI_ico_" + _rankData.Rank;        
        }
        else
        {
            _profileBackSprite.cachedGameObject.SetActive(false);
        }

        // Only Mine
        var imgButton = GetComponent<TCImageButton>();

        // The player's own row uses the MyList frame and shows the current greeting from
        // PCDataManager, not the greeting stored in the ranking. Other rows use the UserList frame
        // and the stored reply.
        if (profile.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
        {
            _background.spriteName = "TCH_CommonGUI_btn_frm_MyList_on";
            if (imgButton != null)
            {
                imgButton.normalSprite = "TCH_CommonGUI_btn_frm_MyList_on";
                imgButton.pressedSprite = "TCH_CommonGUI_btn_frm_MyList_down";
            }
            _reply.text       = LocalizedStrings.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", MonoSingleton<PCDataManager>.instance.Reply);
        }
        else
        {
            _background.spriteName = "TCH_CommonGUI_btn_frm_UserList_on";
            if (imgButton != null)
            {
                imgButton.normalSprite = "TCH_CommonGUI_btn_frm_UserList_on";
                imgButton.pressedSprite = "TCH_CommonGUI_btn_frm_UserList_down";
            }
            _reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
        }

        var iconName = Constants.GetRankingIconName(_rankData.Rank);

        // Ranks above 3 show the rank as text and hide the icon. Any rank of 3 or below, 0
        // included, shows the icon from Constants.GetRankingIconName and clears the text.
        if (_rankData.Rank > 3)
        {
            _rankIcon.cachedGameObject.SetActive(false);
            _rank.text = LocalizedStrings.Instance.Format("Popup_CommonRank_SocialGraph_Ranking", _rankData.Rank.ToString());
        }
        else
        {
            _rankIcon.cachedGameObject.SetActive(true);
            _rankIcon.spriteName = iconName;
            _rank.text = string.Empty;
        }        
    }

    private void InitUIGlove()
    {
    }

    /// <summary>
    /// Loads the thumbnail with no momentum check. This is the path a row's first binding relies
    /// on, since InitListItem skips the picture then.
    /// </summary>
    public void OnCreateCompleted() {
        _thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
    }

    /// <summary>
    /// Rewrites only the greeting label, so it can run without rebinding the row. It needs
    /// InitListItem to have set _rankData first.
    /// </summary>
    public void RefreshReply() {
        if(_rankData.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX) {
            _reply.text       = LocalizedStrings.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", MonoSingleton<PCDataManager>.instance.Reply);
        } else {
            _reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
        }
    }
#endregion

#region UI CallBack
    public void OnClickGloveDetail() {
    }

    /// <summary>
    /// A tap on the player's own row shows a notice popup with an empty callback and stops. Any
    /// other tap sends the member index to the owning panel by SendMessage. When that panel is
    /// UILastWeekLeaguePopup, this reaches its OnUserClick(long).
    /// </summary>
    public void OnUserClick() {
        if (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == _rankData.MemberIdx)
        {
            var cannotShowMyProfileTitle = LocalizedStrings.Instance.GetItem("Popup_CannotShowMyProfile_Title");
            var cannotShowMyProfileDesc = LocalizedStrings.Instance.GetItem("Popup_CannotShowMyProfile_Desc");
            UIPopupUtil.ShowCommonPopup(cannotShowMyProfileTitle, cannotShowMyProfileDesc, true, () => 
            {
            });
            return;

        }

        if (_panel != null) {
            _panel.SendMessage("OnUserClick", _rankData.MemberIdx);
        }
    }
#endregion
}

public class UILastWeekLeaguePopup : UIPopupActivity
{
    /// <summary>
    /// Emblem and background sprite names for one division. spriteNames is indexed by division
    /// minus one, so division 1 reads element 0.
    /// </summary>
    [System.Serializable]
    protected class LeagueSprites
    {
        [SerializeField] private string emblemSpriteName;
        [SerializeField] private string backgroundSpriteName;

        public string EmblemName
        {
            get
            {
                return emblemSpriteName;
            }
        }
        public string BackgroundName
        {
            get
            {
                return backgroundSpriteName;
            }
        }
    }

	[SerializeField] UITexture              rewardTexture;
	[SerializeField] UILabel                rewardLabel;
	[SerializeField] UILabel                grade;
    [SerializeField] UILabel                userCountLabel;

    DivisionRanking prevRanking;
    List<RewardItem> prevReward;
    Vector3         panelCenter = Vector3.zero;

    [SerializeField] UIRecyclingScrollView scrollView;

    [SerializeField] LeagueSprites[]        spriteNames;
    [SerializeField] UISprite               leagueGrade;
	[SerializeField] UISprite				leagueGradeBG_R;

    /// <summary>
    /// -1 means no row was requested, and GetSelectIndex then falls back to the player's own rank.
    /// </summary>
    int selectIndex = -1;

    public override void OnCreate(Intent it)
    {
        prevRanking = it["DIVISION_RANKING"] as DivisionRanking;
        prevReward = it["DIVISION_REWARD"] as List<RewardItem>;

        if(it.Contains("SELECT_INDEX"))
        {
            selectIndex = (int)it["SELECT_INDEX"];
        }

        // Without a ranking nothing is built, and the labels keep their prefab values.
        if (prevRanking == null)
        {
            return;
        }

        CreateRankingList();

        if (prevRanking != null && prevRanking.MyData != null)
        {
            var divisionKey = string.Format("Common_ChampionGradeLevel_{0}", prevRanking.MyData.DIVISION);
            grade.text = LocalizedStrings.Instance.Format("Popup_ChampionLeagueRank_BannerTitle_Grade", LocalizedStrings.Instance.GetItem(divisionKey));

			userCountLabel.text = string.Format("{0}\n{1}", LocalizedStrings.Instance.GetItem("Popup_LastChampionLeagueRank_MemberCount_Guide"), LocalizedStrings.Instance.Format("Popup_LastChampionLeagueRank_MemberCount_Value", prevRanking.Count));

            // Example: DIVISION 3 reads spriteNames[2]. The array needs an entry for every
            // division that can occur, or this throws IndexOutOfRangeException.
            leagueGrade.spriteName = spriteNames[prevRanking.MyData.DIVISION - 1].EmblemName;
            leagueGrade.ResetAspectRatio();

            leagueGradeBG_R.spriteName = spriteNames[prevRanking.MyData.DIVISION - 1].BackgroundName;
            leagueGradeBG_R.ResetAspectRatio();

            RewardItem rankRewardItem = null;
			// When the previous week index is 1 or more (CurWeekIdx 2 or later), the reward comes
			// from the division league table for that week and the player's division. Otherwise
			// the first item of the reward list passed in the Intent is used.
			if(Constants.CurWeekIdx - 1 >= 1) {
				var rewards = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(Constants.CurWeekIdx - 1, prevRanking.MyData.DIVISION, 1, 0, false);

				if(rewards != null && rewards.Count > 0) {
					rankRewardItem = rewards[0];
				}
			} else {
				if(prevReward != null && prevReward.Count > 0) {
	                rankRewardItem = prevReward[0];
	            }
			}
			
            // If neither source gives an item, the reward texture and label keep whatever they
            // showed before.
            if (rankRewardItem != null)
            {
                rewardTexture.Set(rankRewardItem);
                rewardLabel.text = rankRewardItem.GetRewardText(true);
            }
            // Scrolls to the selected zero-based row after the list is built. The completion
            // callback pulls the view back inside its bounds.
            scrollView.AutoScroll(GetSelectIndex(), float.MaxValue, () => {
                  //Panel 범위를 벗어나면 True로 변경해서 panel 범위 안으로 회귀
                scrollView.RestrictWithinBounds(true);
            });

            // Each child UIPanel is refreshed after the labels and sprites above change.
            foreach (var children in GetComponentsInChildren<UIPanel>())
            {
                children.Refresh();
            }
        }
    }

    public override void OnClose()
    {
    }

    public override void OnUpdate()
	{
	}

	/// <summary>
	/// Writes the ranking and reward under the same keys that OnCreate reads. SELECT_INDEX is not
	/// written here.
	/// </summary>
	public override Intent Backup()
	{
		Intent it = base.Backup();
		it["DIVISION_RANKING"] = prevRanking;
        it["DIVISION_REWARD"] = prevReward;

		return it;
	}

    /// <summary>
    /// Gives the scroll view the row count. The callback runs for each row object it binds, with a
    /// zero-based index, and the profile is built with rank index + 1, so row 0 becomes rank 1.
    /// </summary>
    void CreateRankingList() {

        scrollView.Initialization(
            (int)prevRanking.Count,
            (item, index) => {
                if(item != null && item.target != null) {
                    var script = item.target.GetComponent<UILastWeekLeagueListItem>();

                    if(script != null) {
                        var tcProfile = DivisionLeagueManager.TranslateRankingProfile(index + 1, prevRanking[(int)index]);
                        script.InitListItem(tcProfile, this, scrollView, index);
                    }
                }
            }
        );
    }

    public void OnUserClick(long memberIdx) {
        if(scrollView != null) {
            // Taps are ignored while the list still moves or while the panel manager is bringing
            // up a panel. Otherwise the member's profile opens and this popup closes.
            if(scrollView.currentMomentum.Equals(Vector3.zero) && !MonoSingleton<UIPanelManager>.instance.isBringing) {
                    UIPanelManager.ShowProfilePanel(memberIdx);

                MonoSingleton<UIPopupManager>.instance.ClosePopup();

            }
        }
    }

	void SetChampionLeagueGradeIcon(int grade) {
		leagueGrade.spriteName = "TCH_CommonGUI_ico_UserClass_" + grade;
	}

	/// <summary>
	/// Example: with no SELECT_INDEX and MyRank 15 this returns 14, the player's own zero-based
	/// row.
	/// </summary>
	int GetSelectIndex()
	{
		return selectIndex >= 0 ? selectIndex : prevRanking.MyRank - 1;
	}
}
