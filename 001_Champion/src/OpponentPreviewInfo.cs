/*
 * Shows a player's name, picture, flag and score, and decides what a click on the profile does.
 * Data comes either ready-made from OpponentInfoTarget or built from a MatchUserProfile, where the
 * type is set to MySelf when PCDataManager reports the member as the local player; both paths end
 * in InitUI. OnProfileClick branches on that type and on the current game mode: some modes show a
 * popup saying the profile can't be shown, knockout waiting goes to a profile panel or
 * ProfileMode, and the rest open a profile panel.
 */
using MatchRound = Evdebex.MatchRound;
using UnityEngine;
using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.MatchBot;

	public class OpponentPreviewInfo : MonoBehaviour
	{
		[SerializeField] private UITexture	_userPicture		= null;
		[SerializeField] private UISprite	_userNation			= null;
		[SerializeField] private UILabel	_userName			= null;
		[SerializeField] private UILabelHelper	_userScore			= null;

		private stOpponentData				_opponentData;

		/// <summary>
		/// Cached in Awake from the same object as _userName; when present, InitUI sets the name
		/// through it instead of writing the label text.
		/// </summary>
		UILabelHelper labelUserName;

		private void Awake()
		{
			if (_userName != null) labelUserName = _userName.GetComponent<UILabelHelper>();
		}

		public void Init(stOpponentData opponentData)
		{
			_opponentData = opponentData;
			InitUI();
		}

		public void Init(MatchUserProfile matchProfile)
		{
			// A fresh value so nothing from an earlier Init carries over; a null profile leaves
			// every field at its default, including the type.
			_opponentData = new stOpponentData();
			if (matchProfile != null)
			{
				_opponentData.name = matchProfile.UserName;
				_opponentData.url = matchProfile.ProfileImgUrl;
				_opponentData.country = matchProfile.Country;
				_opponentData.memberIdx = matchProfile.MemberIdx;
				_opponentData.trophy = matchProfile.SCORE;
				_opponentData.type = MonoSingleton<PCDataManager>.instance.IsMyself(matchProfile.MemberIdx) ? OpponentType.MySelf : OpponentType.Target;
			}
			InitUI();
		}

		private void InitUI()
		{
			if (labelUserName != null)		labelUserName.DoRefresh(_opponentData.name);
			else if (_userName != null)			_userName.text		= _opponentData.name;

			// The texture is cleared first; with no URL the stored picture is used, which every
			// InitUserData branch sets to null, otherwise SetProfilePicture is given the URL.
			_userPicture.mainTexture	= null;
			if (string.IsNullOrEmpty(_opponentData.url))
			{
				_userPicture.mainTexture	= _opponentData.picture;
			}
			else
			{
				_userPicture.SetProfilePicture(_userPicture, _opponentData.url);
			}

			if (_userNation != null)
			{
				// The flag hides only for an exact empty string; a null country leaves it active.
				_userNation.cachedGameObject.SetActive(_opponentData.country != string.Empty);
				_userNation.SetFlagImage(_opponentData.country);
			}

			if (_userScore != null)		_userScore.DoRefresh(_opponentData.trophy);
		}

		public void OnProfileClick()
		{
			// Clicks are ignored while the panel manager reports isBringing.
			if (MonoSingleton<UIPanelManager>.instance.isBringing) return;

			GameMode mode = MonoSingleton<GameManager>.instance.curGameMode;

			// 내프로필은 한방에 통과
			if (_opponentData.type == OpponentType.MySelf)
			{
				switch (mode.ModeId)
				{
					case GameType.ReplayWaitMode:
						string title = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_InReplay_Title");
						string desc = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_InReplay_Desc");
						// The popup's close callback is empty.
						UIPopupUtil.ShowCommonPopup(title, desc, true, () => { });
						break;
					case GameType.KnockoutWaitMode:
						UIPanelManager.ShowMyKnockoutProfilePanel();
						break;

					default:
						UIPanelManager.ShowMyProfilePanel();
						break;
				}
			}
			else
			{
				switch (mode.ModeId)
				{
					case GameType.ArcadeExhibitionMode:
						string title = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_InArcade_Title");
						string desc = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_InArcade_Desc");
						UIPopupUtil.ShowCommonPopup(title, desc, true, () => { });
						break;
					case GameType.ReplayWaitMode:
						string title2 = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_InReplay_Title");
						string desc2 = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_InReplay_Desc");
						UIPopupUtil.ShowCommonPopup(title2, desc2, true, () => { });
						break;
					case GameType.EventWaitMode:
						string title3 = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_EventLeague_Title");
						string desc3 = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_CannotShowOthersProfile_EventLeague_Desc");
						UIPopupUtil.ShowCommonPopup(title3, desc3, true, () => { });
						break;
					case GameType.KnockoutWaitMode:
						var viewIntent = new Intent();
						// The intent carries member index 0 and the knockout away match type, not
						// this opponent's memberIdx.
						viewIntent.AddIntentData("MEMBER_IDX", 0L);
						viewIntent.AddIntentData("MATCH_TYPE", MatchRound.MatchType.KNOCKOUT_AWAY_MATCH);

						MonoSingleton<GameManager>.instance.Goto("ProfileMode", viewIntent);
						break;

					default:
						// memberIdx -1, as set by OpponentInfoTarget's InitData, means there is no
						// profile to open.
						if (CheckProfileClick() && _opponentData.memberIdx != -1)
						{
							UIPanelManager.ShowProfilePanel(_opponentData.memberIdx);
						}
						break;
				}
			}
		}

		/// <summary>
		/// False only for a Target opponent in arcade exhibition or replay wait mode; MySelf and
		/// every other mode pass.
		/// </summary>
		private bool CheckProfileClick()
		{
			bool isTargetGhost = (_opponentData.type == OpponentType.Target &&
				(MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ArcadeExhibitionMode ||
				MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ReplayWaitMode));

			return !isTargetGhost;
		}
	}
