/*
 * One row of a defence record list: Init stores the match log and owning panel, then fills the
 * opponent's profile, the match result and time, the revenge or shield button and the replay
 * button from that log. Click handlers first report the row to the panel through Notify, then
 * start revenge, replay loading or the profile view, and refresh the panel's list once a revenge
 * or replay call completes. IResponse lets the row register with UIWaitResponse while replay data
 * loads.
 */
using UnityEngine;

using Champion;
using Champion.UI;

using Evdebex;
using Evdebex.Constants;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using Evdebex.Xml;

using TelteRex;
using TelteRex.Util;
using System;
using Evdebex.NewReplay;


public class UIDefenseRecordListItem : MonoBehaviour, IResponse
{
	#region User Info

	[Header("User Info")]
	[SerializeField]
	protected UITexture socialTexture;

	[SerializeField]
	protected UISprite flagSprite;

	[SerializeField]
	protected UILabelHelper nameLabel;

	#endregion

	#region Match Info

	[Header("Match Info")]
	[SerializeField]
	private UILabelHelper labelScore;

	[SerializeField]
	protected GameObject _win;

	[SerializeField]
	protected GameObject _lose;

	[SerializeField]
	private UILabelHelper labelRoundTimeWin;

	[SerializeField]
	private UILabelHelper labelRoundTimeLose;

	[SerializeField]
	protected UILabelHelper labelMatchDate;

	[SerializeField]
	protected UILabelHelper labelMatchType;

	#endregion

	#region Buttons
	[Header("Buttons")]
	[SerializeField]
	protected UIButton _revengeButton;

	[SerializeField]
	protected UILabel _revengeBtnLabel;

	[SerializeField]
	private UIButton _shieldButton;

	[SerializeField]
	private UICustomButton _replayButton;

	[SerializeField]
	private UIToggle toggleNew;
	#endregion

	public MatchLogItem matchLog
	{
		get;
		private set;
	}

	/// <summary>
	/// Optional; Notify and the replay callback check it for null before use.
	/// </summary>
	private UIDefenseRecordPanel _parent;

	#region Init
	public void Init(MatchLogItem logItem, UIDefenseRecordPanel parent)
	{
		this.matchLog = logItem;
		this._parent = parent;

		InitUserInfo();
		InitMatchInfo();
		InitRoundTime();
		InitRevengeButton();
		InitReplayButton();
	}

	private void InitReplayButton()
	{
		double playTimeLimitDay = ConstantTable.Instance.Get(ConstantsType.REVENGE_NEW_REPLAY_PLAYTIME);

		// Age is checked before the URL, so an expired log shows the play-time message even if it
		// has a URL. With a limit of 7 days, a match 8 days old is disabled.
		if ((Constants.UTCNow - this.matchLog.MATCH_DATE).TotalDays >= playTimeLimitDay)
		{
			_replayButton.isEnabled = false;
			_replayButton.SetDisable(Evdebex.StringTable.StringTable.Instance.GetItem("FeedbackToast_ReplayFail_PlayTimeOver"));
		}
		else if (String.IsNullOrEmpty(this.matchLog.Replay_Url))
		{
			_replayButton.isEnabled = false;
			_replayButton.SetDisable(Evdebex.StringTable.StringTable.Instance.GetItem("FeedbackToast_ReplayFail_NoneURL"));
		}
		else
		{
			_replayButton.isEnabled = true;
		}
	}

	private void InitRevengeButton()
	{
		bool isProtecting = this.matchLog.IsProtecting(CommonUtil.UTCNow);
		bool canRevenge = this.matchLog.CanRevenge();

		if (_revengeButton != null)
		{
			// A protected log swaps the revenge button for the shield button; the revenge button's
			// enabled state and label follow CanRevenge separately.
			_revengeButton.gameObject.SetActive(!isProtecting);
			_revengeButton.isEnabled = canRevenge;
		}

		if (_shieldButton != null)
		{
			_shieldButton.gameObject.SetActive(isProtecting);
		}

		if (_revengeBtnLabel != null)
		{
			string stringId = canRevenge ? "Popup_DefenseRecord_RecordSlot_Button_Revenge" : "Popup_DefenseRecord_RecordSlot_Button_RevengeEnd";
			_revengeBtnLabel.text = Evdebex.StringTable.StringTable.Instance.GetItem(stringId);
		}
	}

	private void InitUserInfo()
	{
		// If the picture fails to load, the default thumbnail is shown instead.
		socialTexture.SetProfilePicture(this, this.matchLog.Profile_ImgURL, delegate (MaldivesResult result, Texture2D texture)
		{
			if (!result.isSuccess)
			{
				socialTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
			}
		});

		flagSprite.SetFlagImage(this.matchLog.Country);

		if (nameLabel != null)
		{
			nameLabel.DoRefresh(this.matchLog.MemberName);
		}


	}

	private void InitMatchInfo()
	{
		if (this.matchLog == null)
		{
			return;
		}

		if (labelMatchDate != null)
		{
			TimeSpan elapsedTime = Constants.UTCNow - this.matchLog.MATCH_DATE;
			string text = elapsedTime.ToString(1);

			labelMatchDate.DoRefresh(text);
		}

		if (_win != null)
		{
			_win.SetActive(this.matchLog.WIN);
		}

		if (_lose != null)
		{
			_lose.SetActive(!this.matchLog.WIN);
		}

		if (labelScore != null)
		{
			labelScore.DoRefresh(this.matchLog.LEADER_SCORE);
		}

		if (labelMatchType != null)
		{
			// MODE_TYPE 2 gives the id Popup_NewsDefense_RecordList_MatchKind_2; an id missing
			// from the string table leaves the label empty.
			string id = string.Format("Popup_NewsDefense_RecordList_MatchKind_{0}", this.matchLog.MODE_TYPE);
			string result = string.Empty;
			if (Evdebex.StringTable.StringTable.Instance.IsExist(id))
			{
				result = Evdebex.StringTable.StringTable.Instance.GetItem(id);
			}

			labelMatchType.DoRefresh(result);
		}

		if (toggleNew != null)
		{
            toggleNew.value= MonoSingleton<RevengeMatchManager>.instance.IsNewMatchLog(this.matchLog);
		}
	}

	private void InitRoundTime()
	{
		int roundTime = (int)MonoSingleton<Constants>.instance.roundTime;
		// Converts total played time into a 1-based round and the time within it; roundTime must
		// be nonzero. With roundTime 60, 130 gives round 3 at 10. Past the last round the value is
		// clamped: with roundCount 3, 180 gives round 4, shown as round 3 at 60.
		int roundNumber = matchLog.PLAYED_ROUND_TIME / roundTime + 1;
		int timeInRound = matchLog.PLAYED_ROUND_TIME % roundTime;

		bool isMaxRoundTime = roundNumber > MonoSingleton<Constants>.instance.roundCount;
		if (isMaxRoundTime)
		{
			roundNumber = MonoSingleton<Constants>.instance.roundCount;
			timeInRound = roundTime;
		}

		// Only the label matching the result is written; the other keeps its previous text.
		UILabelHelper roundTimeLabel = matchLog.WIN ? labelRoundTimeWin : labelRoundTimeLose;
		if (roundTimeLabel != null)
		{
			roundTimeLabel.DoRefresh(roundNumber, timeInRound);
		}
	}
	#endregion

	#region Event

	public void OnRevengeClick()
	{
		Notify();
		// Once the revenge match call reports back, the button is disabled, the log is refetched
		// for this member and match serial, and the panel list refreshes only on success.
		MonoSingleton<RevengeMatchManager>.instance.OnRevengeMatch( this.matchLog, null,
			delegate
			{
				if(_revengeButton != null)
				{
					_revengeButton.isEnabled = false;
				}

				MonoSingleton<RevengeMatchManager>.instance.RefreshRevengeMatchLog( MonoSingleton<PCDataManager>.instance.MEMBER_IDX,
					this.matchLog.MATCH_SN, ( (  MaldivesResult result) => 
					{
						if (result.isSuccess)
						{
							_parent.RefreshScrollList();
						}
					}));
			});
	}

	public void OnReplayClick()
	{
		if (this.matchLog == null)
		{
			return;
		}

		Notify();

		// Registers the row as pending before loading; the callback removes it whatever the
		// result.
		UIWaitResponse.instance.Add(this);
		MonoSingleton<NewReplayManager>.instance.LoadReplayData(this.matchLog,
			delegate (MaldivesResult result, NewReplayData data)
			{
				UIWaitResponse.instance.Remove(this);
				// A row of the defence record popup has no panel to refresh.
				if (_parent != null)
					_parent.RefreshScrollList();
			});
	}

	public void OnProfileClick()
	{
		Notify();
		UIPanelManager.ShowProfilePanel(this.matchLog.TARGET_MEMBER_IDX);
	}

	private void Notify()
	{
		if (_parent != null)
		{
			_parent.OnSelectListItem(this);
		}
	}

	public void OnDisableReplayClick()
	{
		string title = Evdebex.StringTable.StringTable.Instance.GetItem( "Popup_NoneReplayInfo_Title");
		string desc = Evdebex.StringTable.StringTable.Instance.GetItem("Popup_NoneReplayInfo_Desc");

		UIPopupUtil.ShowCommonPopup(title, desc);
	}

	#endregion
}
