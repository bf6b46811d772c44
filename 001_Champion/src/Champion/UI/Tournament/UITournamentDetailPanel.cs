/*
 * A detail panel for one tournament match. It takes the match selected in TournamentManager and
 * its replay data, and picks a display state: betting, live or finished. From that state it
 * refreshes the title, remaining time, round result, betting counts and sliders, and the two
 * boxers' scars, animations and stance advantage. Manager events are subscribed in OnEnter and
 * removed in OnExit, and each event re-runs part of the refresh. Backup and Restore keep the
 * match, its replay data and whether the betting popup was open, so a trip to the profile screen
 * can come back to the same view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.Game;
using Champion.SceneManagement;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.NewReplay;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Tournament;

namespace Champion.UI.Tournament
{
	public class UITournamentDetailPanel : UIPanelActivity, ISerializationCallbackReceiver
	{
		[SerializeField]
		private UILabelHelper labelMatchTitle;

		[SerializeField]
		private UILabelHelper labelMatchResult;

		[SerializeField]
		private UIRemainTime remainTime;

		[SerializeField]
		private UIToggle toggleBettingStatus;

		#region Betting Info
		[SerializeField]
		private UISlider[] sliderBetting1;

		[SerializeField]
		private UISlider[] sliderBetting2;

		[SerializeField]
		private UILabelHelper labelBettingCount1;

		[SerializeField]
		private UILabelHelper labelBettingCount2;
		#endregion

		#region Boxers
		[SerializeField]
		private Boxer.OpponentInfoPlayer player1;

		[SerializeField]
		private Boxer.OpponentInfoTarget player2;
		#endregion

		[SerializeField]
		private UIBettingItem[] bettingItems;

		/// <summary>
		/// Serialized pairs of state and toggle. OnAfterDeserialize copies them into stateTable;
		/// when two entries share a state, the later one wins.
		/// </summary>
		[SerializeField]
		private StateData[] stateList;

		[SerializeField]
		private UIButton buttonReplay;

		private TournamentMatchInfo matchInfo;
		/// <summary>
		/// Every assignment has side effects. The replay button is enabled only for a non-null,
		/// valid detail, and the value is handed to NewReplayManager even when it is null. This is
		/// how OnClickReplay finds its data after the mode switch.
		/// </summary>
		private NewReplayData matchDetail
		{
			get
			{
				return this._matchDetail;
			}
			set
			{
				this._matchDetail = value;
				if (this.buttonReplay != null)
				{
					this.buttonReplay.isEnabled = (this._matchDetail != null && this._matchDetail.IsValid);
				}
				MonoSingleton<NewReplayManager>.instance.SetReplayData(value);
			}
		}
		private NewReplayData _matchDetail;
		private State currentState;

		private Dictionary<State, StateData> stateTable;
		/// <summary>
		/// Set in ShowProfile before leaving for the profile screen, carried through Backup, and
		/// read in Restore to reopen the betting popup for restorePopupTarget.
		/// </summary>
		private bool restoreBettingPopup;
		private PlayerType restorePopupTarget;

		#region Animation Data

		[Header("Animation - Idle")]
		[SerializeField]
		private List<string> animPlayer1;
		[SerializeField]
		private List<string> animPlayer2;

		[Header("Animation - Finished")]
		[SerializeField]
		private List<string> animWinPlayer1;
		[SerializeField]
		private List<string> animWinPlayer2;
		[SerializeField]
		private List<string> animLosePlayer1;
		[SerializeField]
		private List<string> animLosePlayer2;

		/// <summary>
		/// Idle animation lists per side. Any value other than Lefter or Righter returns null.
		/// </summary>
		private List<string> GetAnimations(PlayerType target)
		{
			switch (target)
			{
				case PlayerType.Lefter:
					return animPlayer1;

				case PlayerType.Righter:
					return animPlayer2;
			}

			return null;
		}

		/// <summary>
		/// Picks the finished-match list by side and by result, so the left winner gets
		/// animWinPlayer1 and the left loser gets animLosePlayer1.
		/// </summary>
		private List<string> GetAnimations(PlayerType target, bool win)
		{
			switch (target)
			{
				case PlayerType.Lefter:
					return (win ? this.animWinPlayer1 : this.animLosePlayer1);

				case PlayerType.Righter:
					return (win ? this.animWinPlayer2 : this.animLosePlayer2);
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Handler for TournamentManager.StateChange. It re-reads the selected match and asks for
		/// its detail. A null detail leaves the old matchDetail and the displayed state unchanged;
		/// otherwise the state is recomputed.
		/// </summary>
		private void OnStateChange()
		{
			this.matchInfo = GameManagerComponent<TournamentManager>.instance.SelectedMatch;
			GameManagerComponent<TournamentManager>.instance.RequestMatchDetail(matchInfo, true, (detail) =>
			{
				if (detail != null)
				{
					this.matchDetail = detail;
					this.UpdateState();
				}
			});
		}

		/// <summary>
		/// matchInfo must be set before InitTitle and UpdateState, because both read it. When the
		/// manager is unavailable, matchInfo keeps whatever it held before, such as a value from
		/// Restore.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

			if (TournamentManager.available)
			{
				GameManagerComponent<TournamentManager>.instance.StateChange += this.OnStateChange;
				GameManagerComponent<TournamentManager>.instance.OnBettingChange += this.UpdateBettingInfo;
				GameManagerComponent<TournamentManager>.instance.OnBettingStatusChange += this.UpdateBettingStatus;

				this.matchInfo = GameManagerComponent<TournamentManager>.instance.SelectedMatch;
				this.matchDetail = GameManagerComponent<TournamentManager>.instance.GetReplay(matchInfo);
			}

			this.InitBoxers();
			this.InitTitle();
			this.UpdateState();
			GameManager.instance.onSceneChangeEnd += this.OnSceneChangeEnd;
		}

		/// <summary>
		/// Unsubscribing is guarded by availability checks, so exit does not touch managers that
		/// aren't available. The ambience started by OnSceneChangeEnd is always stopped here.
		/// </summary>
		public override void OnExit()
		{
			base.OnExit();

			if (GameManagerComponent<TournamentManager>.available)
			{
				GameManagerComponent<TournamentManager>.instance.StateChange -= this.OnStateChange;
				GameManagerComponent<TournamentManager>.instance.OnBettingChange -= this.UpdateBettingInfo;
				GameManagerComponent<TournamentManager>.instance.OnBettingStatusChange -= this.UpdateBettingStatus;
			}

			if (MonoSingleton<GameManager>.available)
			{
				GameManager.instance.onSceneChangeEnd -= this.OnSceneChangeEnd;
			}

			AudioController.StopAmbienceSound();
		}

		/// <summary>
		/// The on-air ambience starts only after a scene change finishes, and only while the match
		/// is live.
		/// </summary>
		private void OnSceneChangeEnd(GameSceneData scene)
		{
			if (this.currentState == State.Playing)
			{
				AudioController.PlayAmbienceSound("TournamentOnAirAmbient");
			}
		}

		/// <summary>
		/// Turns on the toggle mapped to the new state, if one exists, and then refreshes every
		/// part of the panel. The sub-updates read currentState and matchInfo, so the state is
		/// stored first.
		/// </summary>
		protected void Set(State newState)
		{
			this.currentState = newState;
			StateData data = this.GetStateData(this.currentState);
			if (data != null && data.toggleActive != null)
			{
				data.toggleActive.value = true;
			}

			this.UpdateRemainTime();
			this.UpdateMatchResult();
			this.UpdateBettingInfo();
			this.UpdateBettingStatus();
			this.UpdateBoxers();
		}

		/// <summary>
		/// Lefter drives GameManager.player and every other non-None side drives GameManager.enemy.
		/// For a finished match the loser gets full scars and the lose animations, and the winner
		/// is cleared and gets the win animations. Otherwise both sides are cleared and idle.
		/// InitBoxers then re-applies profiles and stances.
		/// </summary>
		protected void UpdateBoxers()
		{
			bool finished = (matchInfo != null && matchInfo.IsFinished);

			PlayerType[] types = EnumUtil<PlayerType>.Instance.EnumValues;
			foreach (PlayerType type in types)
			{
				if (type == PlayerType.None)
				{
					continue;
				}

				bool downed = false;
				List<string> anims = null;

				Character boxer = (type == PlayerType.Lefter ? GameManager.player : GameManager.enemy);

				if (finished)
				{
					bool win = matchInfo.IsWin(type);
					anims = GetAnimations(type, win);
					downed = !win;
				}
				else
				{
					anims = GetAnimations(type);
				}

				if (downed)
				{
					boxer.MakeFullScar();
				}
				else
				{
					boxer.ResetScar();
				}
				boxer.Idle(anims);
			}

			this.InitBoxers();
		}

		/// <summary>
		/// Nothing happens while the label is hidden. Unfinished matches show 0; finished ones show
		/// the round number that TournamentManager.GetRoundNumber takes from the MatchResult flag.
		/// </summary>
		private void UpdateMatchResult()
		{
			if (this.labelMatchResult == null || !this.labelMatchResult.gameObject.activeInHierarchy)
			{
				return;
			}

			int count = 0;
			if (this.matchInfo != null && this.matchInfo.IsFinished)
			{
				BettingFlag matchResult = this.matchInfo.MatchResult;
				count = TournamentManager.GetRoundNumber(matchResult);
			}
			labelMatchResult.DoRefresh(count);
		}

		/// <summary>
		/// Both stances are read before either advantage is set, so each side is compared against
		/// the other's current stance. A missing side passes null to its opponent.
		/// </summary>
		private void InitBoxers()
		{
			MatchType matchType = MatchType.TournamentInfo;
			SkillItemData skillLeft = null;
			SkillItemData skillRight = null;

			if (player1 != null)
			{
				player1.InitUserData(matchType);
				skillLeft = player1.GetStance();
			}

			if (player2 != null)
			{
				player2.InitUserData(matchType);
				skillRight = player2.GetStance();
			}

			if (player1 != null)
			{
				player1.SetStanceAdvantage(skillRight);
			}

			if (player2 != null)
			{
				player2.SetStanceAdvantage(skillLeft);
			}
		}

		/// <summary>
		/// Checks run in order: betting time first, then live time, then IsFinished. If matchInfo
		/// is null or no check matches, the state stays Finished. For example, a match that is past
		/// betting time, not live and not yet marked finished still shows Finished.
		/// </summary>
		protected void UpdateState()
		{
			State newState = State.Finished;
			if (matchInfo != null)
			{
				if (TournamentManager.IsBettingTime(matchInfo))
				{
					newState = State.Betting;
				}
				else
				{
					if (TournamentManager.IsLiveTime(matchInfo))
					{
						newState = State.Playing;
					}
					else if (matchInfo.IsFinished)
					{
						newState = State.Finished;
					}
				}
			}

			this.Set(newState);
		}

		/// <summary>
		/// Skipped while the timer is hidden or there is no match. Otherwise it counts toward
		/// match_time.
		/// </summary>
		private void UpdateRemainTime()
		{
			if (matchInfo == null || remainTime == null || !remainTime.gameObject.activeInHierarchy)
			{
				return;
			}

			remainTime.Set(matchInfo.match_time);
		}

		/// <summary>
		/// The title text is resolved through the match table by MatchSeq, then the string table.
		/// If either lookup fails, null is passed to the label.
		/// </summary>
		private void InitTitle()
		{
			if (this.labelMatchTitle != null)
			{
				string title = null;
				if (this.matchInfo != null)
				{
					TournamentMatchData matchData = TournamentMatchTable.Instance.Get(matchInfo.MatchSeq);
					if (matchData != null)
					{
						title = StringTable.Instance.GetItem(matchData.TitleString);
					}
				}

				this.labelMatchTitle.DoRefresh(title);
			}
		}

		/// <summary>
		/// Also the OnBettingChange handler. Each item gets the current match together with the
		/// player's own betting.
		/// </summary>
		private void UpdateBettingInfo()
		{
			if (this.bettingItems == null || this.bettingItems.Length == 0)
			{
				return;
			}

			foreach (UIBettingItem info in this.bettingItems)
			{
				if (null == info)
				{
					continue;
				}

				info.Set(matchInfo, TournamentManager.instance.MyBetting);
			}
		}

		/// <summary>
		/// Also the OnBettingStatusChange handler. Example: 30 left and 10 right gives count 40,
		/// left ratio 0.75 and right ratio 0.25. With no data or zero bets, both sliders sit at
		/// 0.5. The status toggle is on only when data is loaded and this is the current match.
		/// </summary>
		private void UpdateBettingStatus()
		{
			TournamentBetData data = TournamentManager.instance.BettingStatus;
			bool isLoaded = (data != null);
			int leftValue = 0;
			int rightValue = 0;
			int count = 0;
			float leftRatio = 0.5f;
			float rightRatio = 0.5f;
			if (isLoaded)
			{
				leftValue = data.GetCount(PlayerType.Lefter);
				rightValue = data.GetCount(PlayerType.Righter);
				count = leftValue + rightValue;
				leftRatio = (count > 0 ? (float)leftValue / count : 0.5f);
				rightRatio = 1.0f - leftRatio;
			}

			if (this.toggleBettingStatus != null)
			{
				this.toggleBettingStatus.value = (isLoaded && TournamentManager.instance.IsCurrentMatch(matchInfo));
			}

			if (this.labelBettingCount1 != null)
			{
				this.labelBettingCount1.DoRefresh(leftValue);
			}

			if (this.labelBettingCount2 != null)
			{
				this.labelBettingCount2.DoRefresh(rightValue);
			}

			if (this.sliderBetting1 != null)
			{
				foreach (UISlider slider in this.sliderBetting1)
				{
					if (slider == null)
					{
						continue;
					}

					slider.value = leftRatio;
				}
			}

			if (this.sliderBetting2 != null)
			{
				foreach (UISlider slider in this.sliderBetting2)
				{
					if (slider == null)
					{
						continue;
					}

					slider.value = rightRatio;
				}
			}
		}

		#region Button Event

		public void OnClickProfileLeft()
		{
			this.ShowProfile(PlayerType.Lefter);
		}

		public void OnClickProfileRight()
		{
			this.ShowProfile(PlayerType.Righter);
		}

		/// <summary>
		/// Needs valid replay data, which the matchDetail setter has already passed to
		/// NewReplayManager. The ring scene from the match table is stored before switching to
		/// replay mode.
		/// </summary>
		public void OnClickReplay()
		{
			if (this.matchDetail == null || !this.matchDetail.IsValid)
			{
				return;
			}

			TournamentMatchData matchData = TournamentMatchTable.Instance.Get(matchInfo.MatchSeq);
			TournamentManager.instance.ringScene = matchData.RingScene;
			MonoSingleton<GameManager>.instance.Goto("NewReplayMode");
		}

		#endregion

		/// <summary>
		/// Snapshot that Restore uses after returning from another mode.
		/// </summary>
		public override IBackup Backup()
		{
			return new BackupData()
			{
				restoreBettingPopup = this.restoreBettingPopup,
				popupTarget = this.restorePopupTarget,
				matchInfo = this.matchInfo,
				matchDetail = this.matchDetail
			};
		}

		/// <summary>
		/// Null fields in the backup don't overwrite current values. Assigning matchDetail goes
		/// through the setter, so the replay button and NewReplayManager are updated again.
		/// </summary>
		public override void Restore(IBackup backup)
		{
			base.Restore(backup);
			BackupData data = (backup as BackupData);
			if (data != null)
			{
				if (data.matchInfo != null)
				{
					this.matchInfo = data.matchInfo;
				}

				if (data.matchDetail != null)
				{
					this.matchDetail = data.matchDetail;
				}

				if (data.restoreBettingPopup)
				{
					UIPopupShortcut.ShowTournamentBettingPopup(data.popupTarget, matchInfo, TournamentManager.instance.MyBetting);
				}
			}
		}

		/// <summary>
		/// Records whether the betting popup is open and closes it before leaving, so Restore can
		/// reopen it for the same side. Matches or sides without a profile do nothing.
		/// </summary>
		private void ShowProfile(PlayerType playerType)
		{
			if (matchInfo == null)
			{
				return;
			}

			TournamentUserProfile user = matchInfo.GetUserProfile(playerType);
			if (null == user)
			{
				return;
			}

			this.restorePopupTarget = playerType;
			this.restoreBettingPopup = MonoSingleton<UIPopupManager>.instance.IsShowPopup("TournamentBettingPopup");
			if (this.restoreBettingPopup)
			{
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
			}

			Intent intent = new Intent();
			intent.AddIntentData<int>("GAME_IDX", matchInfo.gameidx);
			intent.AddIntentData<long>("MEMBER_IDX", user.MemberIdx);
			intent.AddIntentData<MatchType>("MATCH_TYPE", MatchType.TournamentProfile);
			MonoSingleton<GameManager>.instance.Goto("ProfileMode", intent);
		}

		public void OnBeforeSerialize()
		{
			// do nothing
		}

		/// <summary>
		/// Unity calls this after deserializing. It rebuilds stateTable from stateList and skips
		/// null entries. If stateList is null, stateTable is not rebuilt, and GetStateData returns
		/// null when it is null.
		/// </summary>
		public void OnAfterDeserialize()
		{
			if (this.stateList != null)
			{
				stateTable = new Dictionary<State, StateData>();
				foreach (StateData data in this.stateList)
				{
					if (null == data)
					{
						continue;
					}

					this.stateTable[data.state] = data;
				}
			}
		}

		private StateData GetStateData(State state)
		{
			StateData data = null;
			if (this.stateTable != null)
			{
				this.stateTable.TryGetValue(state, out data);
			}
			return data;
		}

		/// <summary>
		/// Invalid is never chosen by UpdateState; it defaults to Finished.
		/// </summary>
		protected enum State : int
		{
			Invalid = 0,
			Betting,
			Playing,
			Finished,
		}

		[Serializable]
		protected class StateData
		{
			public State state;
			public UIToggle toggleActive;
		}

		private class BackupData : IBackup
		{
			public bool restoreBettingPopup;
			public PlayerType popupTarget;
			public TournamentMatchInfo matchInfo;
			public NewReplayData matchDetail;
		}
	}
}
