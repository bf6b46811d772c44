/*
 * Fills one row of a recycled ranking list from a ranking profile: flag, name, score, greeting,
 * rank icon or number, a backdrop for the top three and a ranker-match button. The scroll view
 * reuses rows, so every InitListItem call after the first resets the thumbnail. It then reloads
 * the picture at once, or after the list stops coasting. The first load is left to
 * OnCreateCompleted. Clicks record the member index as the panel's selection and are passed to the
 * panel by SendMessage.
 */
using System.Collections;
using System.Collections.Generic;
using Evdebex;
using Evdebex.DivisionLeague;
using Evdebex.MatchBot;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using UnityEngine;

public class UIChampionLeagueListItem : MonoBehaviour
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
	private UISprite _profileBackSprite;

	[SerializeField]
	private TCImageButton _rankerMatchButton;

	[SerializeField]
	private UIGloveSlotData _uiGearData;

	private MatchUserProfile matchUserProfile;

	private TCRankingProfile _rankData;

	private UITabPanel _panel;

	private UIRecyclingScrollView _targetScrollView;

	/// <summary>
	/// Handle of the delayed thumbnail load; while it is non-null, DelayThumbnail may still be
	/// pending.
	/// </summary>
	private Coroutine _delayThumbnail;

	private int _logIndex;

	public TCRankingProfile rankData => _rankData;

	/// <summary>
	/// Waits frame by frame while the scroll view still has momentum, then waits 0.25 s more. This
	/// way the picture is requested only after the list has settled.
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

	public void InitListItem(TCRankingProfile profile, UITabPanel panel, UIRecyclingScrollView scrollView, bool showRankerMatch, bool disableRankerMatch, int index)
	{
		// A null _rankData means this row has never been filled. The first fill skips the
		// thumbnail work below and leaves it to OnCreateCompleted.
		bool isFirstInit = _rankData == null;
		_rankData = profile;
		_targetScrollView = scrollView;
		_panel = panel;
		_logIndex = index;
		if (!isFirstInit)
		{
			StopCoroutine("DownloadUITexture");
			if (_delayThumbnail != null)
			{
				// Stopping by name affects only coroutines started by name, which is how
				// DelayThumbnail is started below.
				StopCoroutine("DelayThumbnail");
				_delayThumbnail = null;
			}
			// Shows the default picture at once, so a reused row does not keep the previous
			// player's photo while the new one loads.
			_thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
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
		_userName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _rankData.DisplayName);
		_score.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ChampionLeagueRank_SocialGraph_ScoreColor", _rankData.Score.ToString("n0"));
		RefreshReply();
		// Ranks below 4 show a backdrop whose sprite name ends in the rank; for example, rank 2
		// gives TCH_CommonGUI_ico_2. Higher ranks hide the backdrop.
		if (4 > _rankData.Rank)
		{
			_profileBackSprite.cachedGameObject.SetActive(true);
			_profileBackSprite.spriteName = $"TCH_CommonGUI_ico_{_rankData.Rank}";
		}
		else
		{
			_profileBackSprite.cachedGameObject.SetActive(false);
		}
		_rankerMatchButton.gameObject.SetActive(showRankerMatch);
		if (showRankerMatch)
		{
			RankerMatchButtonDisabled(disableRankerMatch);
		}
		TCImageButton rowButton = GetComponent<TCImageButton>();
		// The local player's row uses the MyList frame and greets with the player's own reply from
		// PCDataManager. Other rows use the UserList frame and the profile's stored reply.
		if (profile.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
		{
			_background.spriteName = "TCH_CommonGUI_btn_frm_MyList_on";
			if (rowButton != null)
			{
				rowButton.normalSprite = "TCH_CommonGUI_btn_frm_MyList_on";
				rowButton.pressedSprite = "TCH_CommonGUI_btn_frm_MyList_down";
			}
			_reply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", MonoSingleton<PCDataManager>.instance.Reply);
		}
		else
		{
			_background.spriteName = "TCH_CommonGUI_btn_frm_UserList_on";
			if (rowButton != null)
			{
				rowButton.normalSprite = "TCH_CommonGUI_btn_frm_UserList_on";
				rowButton.pressedSprite = "TCH_CommonGUI_btn_frm_UserList_down";
			}
			_reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
		}
		string rankingIconName = Constants.GetRankingIconName(_rankData.Rank);
		// Rank 3 or less shows a medal sprite and an empty label. Higher ranks hide the icon and
		// show the formatted number; for example, rank 12 fills the Ranking string with 12.
		if (_rankData.Rank > 3)
		{
			_rankIcon.cachedGameObject.SetActive(false);
			_rank.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_Ranking", _rankData.Rank);
		}
		else
		{
			_rankIcon.cachedGameObject.SetActive(true);
			_rankIcon.spriteName = rankingIconName;
			_rank.text = string.Empty;
		}
	}

	private void InitUIGlove()
	{
	}

	/// <summary>
	/// Loads the thumbnail for a first-time fill, which InitListItem skips.
	/// </summary>
	public void OnCreateCompleted()
	{
		_thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
	}

	/// <summary>
	/// Rewrites only the greeting, using the same local-player test as InitListItem.
	/// </summary>
	public void RefreshReply()
	{
		if (_rankData.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
		{
			_reply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", MonoSingleton<PCDataManager>.instance.Reply);
		}
		else
		{
			_reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
		}
	}

	public void OnClickGloveDetail()
	{
	}

	private void OnUserClick()
	{
		// Players cannot open their own profile, so this shows a common popup with an empty
		// callback instead of passing the click on.
		if (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == _rankData.MemberIdx)
		{
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CannotShowMyProfile_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CannotShowMyProfile_Desc"), useDimOption: true, delegate
			{
			});
		}
		else if (_panel != null)
		{
			// SelectItemIndex holds the member index, not the row's position. The popup's Backup
			// saves it as SELECT_INDEX.
			_panel.SelectItemIndex = (int)_rankData.MemberIdx;
			// SendMessage calls OnUserClick on every component of the panel's GameObject that
			// defines that method.
			_panel.SendMessage("OnUserClick", _rankData.MemberIdx);
		}
	}

	public void OnRankerMatchClick()
	{
		if (_panel != null)
		{
			_panel.SelectItemIndex = (int)_rankData.MemberIdx;
			// Passes the whole row, so the receiver can read rankData from it.
			_panel.SendMessage("OnRankerMatchClick", this);
		}
	}

	private void RankerMatchButtonDisabled(bool isDisabled)
	{
		// A disabled button stays visible; showRankerMatch controls visibility separately.
		_rankerMatchButton.isEnabled = !isDisabled;
	}
}
