/*
 * Fills one row of an absence report list from a match log entry and handles that row's buttons.
 * Init stores the parent popup, the log item and the item's target profile, then runs InitUI,
 * InitMatchUI, InitLooted, InitRevengeBtn and RefreshMatchState in that order. Every later method
 * reads those stored fields, so Init must run with a non-null item before any click handler fires.
 * The mode type picks the branches: social rows hide the other-match UI and loot text, and ladder
 * rows hide the revenge button and show ranker info. Non-social revenge clicks and disabled-button
 * clicks hide the parent's character before opening a popup, and OnButtonOK shows it again.
 */
using TelteRex;
using Evdebex;
using Evdebex.Constants;
using Evdebex.Friend;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using UnityEngine;

public class UIAbsenceMatchListItem : MonoBehaviour {
	// 유저 정보
	[SerializeField]
	private UITexture _userPicture;
	[SerializeField]
	private UISprite _userNation;
	[SerializeField]
	private UILabelHelper _userName;
	[SerializeField]
	private UILabel _userMessage;

	// 매치 정보
	[SerializeField]
	private UILabel _matchResult;
	[SerializeField]
	private UILabelHelper _matchRound;
	[SerializeField]
	private UILabelHelper _matchTimer;
	[SerializeField]
	protected UILabelHelper _tkoLabel;
	[SerializeField]
	private UISprite _matchImage;
	[SerializeField]
	private UILabel _lootedGold;
	[SerializeField]
	private UILabel _lootedScore;

	[SerializeField]
	private UILabel _revengeBtnLabel;
	[SerializeField]
	private GameObject _lootedGoldObj;
	[SerializeField]
	private GameObject _rankerInfoObj;
	[SerializeField]
	private TCImageButton _revengeBtn;
	[SerializeField]
	protected GameObject _otherMatchUI;

	[SerializeField]
	private TCImageButton _socialMatchButton;

	// 리포트에 노출되는 UI 정보
	private MatchAttacker _attacker;
	private MatchLogItem _logItem;

	// UX 개선을 위해 자신을 가지고 있는 부모 객체
	private UIAbsenceReportPopup _parent;

	/// <summary>
	/// The parent may be null; every use of it below is null-checked.
	/// </summary>
	public void Init(UIAbsenceReportPopup parent, MatchLogItem logItem) {
		// A null entry returns before any field is set, so the row's UI is left untouched.
		if (logItem == null) {
			return;
		}

		_parent = parent;
		_logItem = logItem;
		// The profile kept here supplies the name, thumbnail, country and last login date used by
		// InitUI and OnRevengeBtnClick.
		_attacker = logItem.TARGET_PROFILE; ;

		InitUI();
		InitMatchUI();
		InitLooted();
		InitRevengeBtn();

		// 솔피 매칭UI 예외 처리
		RefreshMatchState();
	}

	private void RefreshMatchState() {
		// Only social rows that have a social match button are touched; other rows keep the
		// button's current enabled state.
		if (_socialMatchButton == null || _logItem.MODE_TYPE != eModeType.SOCIAL)
			return;

		var profile = MaldivesFriend.Find(_logItem.TARGET_MEMBER_IDX);

		// The button is enabled only when the target is in the friend list and the service allows
		// matching; a friend who is not found disables it.
		bool canview = profile != null && SocialMatchService.CanMatching(profile);

		_socialMatchButton.isEnabled = canview;
	}

	private void InitMatchUI() {
		_otherMatchUI.SetActive(_logItem.MODE_TYPE != eModeType.SOCIAL);
	}

	private void InitUI() {
		if (_userName != null) {
			_userName.DoRefresh(_attacker.commonProfile.UserName);
		}

		if (_userPicture != null) {
			_userPicture.DownloadTextureEncrypt(this, _attacker.commonProfile.ThumbnailUrl);
		}

		if (_userNation != null) {
			_userNation.SetFlagImage(_attacker.commonProfile.COUNTRY);
		}

		if (_userMessage != null) {
		}

		if (_matchImage != null) {
			_matchImage.spriteName = GetResultImage();
		}

		if (_matchResult != null) {
			_matchResult.text = StringTable.Instance.GetItem(GetResultString());
		}

		// The round is the whole number of round lengths played, plus one. With a round time of
		// 180 and 400 played, 400 / 180 truncates to 2, giving round 3.
		int round = (int)(_logItem.PLAYED_ROUND_TIME / Constants.instance.roundTime) + 1;
		// Past round three, the TKO label shows the round number and replaces the round and timer
		// labels.
		if (round > 3) {
			_tkoLabel.gameObject.SetActive(true);

			_matchRound.gameObject.SetActive(false);
			_matchTimer.gameObject.SetActive(false);

			_tkoLabel.DoRefresh(round);
		} else {
			_tkoLabel.gameObject.SetActive(false);

			_matchRound.gameObject.SetActive(true);
			_matchTimer.gameObject.SetActive(true);

			if (_matchRound != null) {
				_matchRound.DoRefresh(round);
			}

			if (_matchTimer != null) {
				// The remainder is the time into the current round; in the same example, 400 % 180
				// = 40.
				string playTime = StringTable.Instance.Format("Common_TimeExpressWay_Second", (_logItem.PLAYED_ROUND_TIME % Constants.instance.roundTime));
				_matchTimer.DoRefresh(playTime);
			}
		}

		if (_revengeBtnLabel != null) {
			// The same label reads as a friend match for social rows and as revenge for all
			// others.
			string translateKey = (_logItem.MODE_TYPE == eModeType.SOCIAL) ? "Popup_NewsDefense_RecordList_FriendMatchButton" : "Popup_NewsDefence_RecordList_RevengeRightNow";
			_revengeBtnLabel.text = StringTable.Instance.GetItem(translateKey);
		}
	}

	private void InitLooted() {
		// Social rows return here and do not set the loot labels.
		if (_logItem.MODE_TYPE == eModeType.SOCIAL)
			return;

		if (_lootedGold != null) {
			// The number is shown as an absolute, floored value, so only the chosen key carries
			// the sign. For example, -35 selects the Minus key and displays 35.
			_lootedGold.text = StringTable.Instance.Format(GetRecordString(_logItem.LOOTED_GOLD), Mathf.FloorToInt(Mathf.Abs(_logItem.LOOTED_GOLD)));
		}

		if (_lootedScore != null) {
			_lootedScore.text = StringTable.Instance.Format(GetRecordString(_logItem.LEADER_SCORE), Mathf.FloorToInt(Mathf.Abs(_logItem.LEADER_SCORE)));
		}
	}

	private void InitRevengeBtn() {
		// Ladder mode is treated as the ranker case for the button and the info objects below.
		var isRanker = _logItem.MODE_TYPE == eModeType.LADDER ? true : false;
		if (_revengeBtn != null) {
            if (!isRanker)
            {
                // In non-ladder modes the button appears only for WAR matches and is disabled once
                // the match has been revenged.
                _revengeBtn.gameObject.SetActive(_logItem.MATCH_TYPE == eMatchType.WAR);
                _revengeBtn.isEnabled = !_logItem.IS_REVENGED;
            }
            else
            {
                _revengeBtn.gameObject.SetActive(false); 
            }
        }
		if (_lootedGoldObj != null) {
			_lootedGoldObj.SetActive(!isRanker);
		}
		if (_rankerInfoObj != null) {
			_rankerInfoObj.SetActive(isRanker == true ? true : false);
		}
	}

	private string GetRecordString(int score) {
		// Zero first maps to Minus, and the check below then replaces it with Zero.
		string strTableKey = score > 0 ? "Plus" : "Minus";
		if (score == 0) {
			strTableKey = "Zero";
		}
		return string.Format("Popup_NewsDefense_RecordList_LadderScore_ExpressWay_{0}", strTableKey);
	}

	private string GetResultString() {
		return _logItem.WIN ? "Popup_NewsDefense_RecordList_ResultGuide_Winner" : "Popup_NewsDefense_RecordList_ResultGuide_Loser";
	}

	private string GetResultImage() {
		return _logItem.WIN ? "TCH_LeagueGUI_img_VictoryBG" : "TCH_LeagueGUI_img_DefeatBG";
	}

	/// <summary>
	/// 되갚아 주기 버튼 클릭 이벤트
	/// </summary>
	public void OnRevengeBtnClick() {
		// For social rows the target is picked. On success with an enemy set, the game switches to
		// the social wait mode and the popup closes. A failure or a null enemy does nothing, and
		// this path never hides the character.
		if (_logItem.MODE_TYPE == eModeType.SOCIAL) {
			// 소셜 매칭이라면 진행
			SocialMatchService.PickUser(_logItem.TARGET_MEMBER_IDX, (result) => {
				if (result.isSuccess) {
					if (GameManager.enemy == null)
						return;

					GameManager.instance.ChangeGameMode(GameType.SocialMatchWaitMode);
					MonoSingleton<UIPopupManager>.instance.ClosePopup();
				} else {

				}
			});

			return;
		}

		if (_parent != null) {
			_parent.HideCharacter();
		}

		double maxLvDiff = ConstantTable.Items[ConstantsType.MATCH_MAX_LV_DIFF];
		// If IsLogout reports that the target is not logged out by its last login date, a
		// match-fail popup is shown instead of starting a match.
		if (!MarlboroExtension.IsLogout(_attacker.commonProfile.LastLoginDate)) {
			UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_LoginUserMatchFail_Title")
				, StringTable.Instance.GetItem("Popup_LoginUserMatchFail_Desc"), true, OnButtonOK);

			return;
		}

		// The first callback closes the popup; OnButtonOK is passed as the second.
		RevengeMatchManager.instance.OnRevengeMatch(_logItem, delegate {
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}, OnButtonOK);
	}
	//버튼클릭 이벤트 추가 (비활성화 UI)
	public void OnDisableBtnClick() {
		if (_parent != null) {
			_parent.HideCharacter();
		}

		if (_logItem.MODE_TYPE == eModeType.SOCIAL) {
			// Social rows without a social match button show no popup.
			if (_socialMatchButton == null || _logItem.MODE_TYPE != eModeType.SOCIAL)
				return;

			var profile = MaldivesFriend.Find(_logItem.TARGET_MEMBER_IDX);

			// The remaining time before the friend can be matched is formatted into the locked
			// popup's description.
			System.TimeSpan time = SocialMatchService.GetRemainMatchTime(profile);

			UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_FriendMatchLocked_UseProtected_Title"), StringTable.Instance.Format("Popup_FriendMatchLocked_UseProtected_Desc", StringTable.Instance.GetDoubleRemainTimeString(time)), true, OnButtonOK);

		} else {
			// 모험하기UI와 랭커UI를 구분해줘야 할 필요가있을것같음.
			if (_logItem!=null && _logItem.MODE_TYPE == eModeType.LADDER) {
				// Ladder rows explain that ranker matching is impossible; all other modes get the
				// revenge-impossible text.
				UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_RankerMatchGuideImpossible_Title")
						, StringTable.Instance.GetItem("Popup_RankerMatchGuideImpossible_Desc"), true, OnButtonOK);
			}
            else
            {
                UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_RevengeGuideImpossible_Title")
                , StringTable.Instance.GetItem("Popup_RevengeGuideImpossible_Desc"), true, OnButtonOK);
            }
            
		}
	}

	/// <summary>
	/// This is the OK callback for each popup opened in this class and restores the parent's
	/// character hidden before the popup opened.
	/// </summary>
	private void OnButtonOK() {
		if (_parent != null) {
			_parent.ShowCharacter();
		}
	}
}
