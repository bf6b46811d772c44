/*
 * Runs the waiting screen before a ranker match, with a static camera, the RankerMatch match type
 * and idle motions. OnFight checks protection and then sends a single start request. On success it
 * switches to RankerMatchFightMode; on failure it shows a popup chosen by error code and refreshes
 * the opponent's division ranking profile. Dismissing the screen clears the found opponent.
 */
using Evdebex;
using Evdebex.MatchBot;
using TelteRex;

class RankerMatchWaitMode : GameMode
{
	public RankerMatchWaitMode() : base(GameType.RankerMatchWaitMode) { }
	/// <summary>
	/// Guard against a second start request; the request callback clears it whether the start
	/// succeeded or failed.
	/// </summary>
	public bool isRequestGameStart { get; set; }
	public override bool isShowEnemy => true;

	public override void PreProcessor()
	{
		MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
	}
	public override void Initialization()
	{
		base.Initialization();
		// the wait screen's Start checks the stamina of the match type (ConditionSystem), as the knockout wait sets its own
		MonoSingleton<GameManager>.instance.SetMatchType(Evdebex.MatchRound.MatchType.RankerMatch);
	}

	public override void OnEnterMode()
	{
		// Initialization and the wait motion run before base.OnEnterMode, and the panel is
		// refreshed last.
		Initialization();
		ApplyWaitMotion();

		base.OnEnterMode();

		//Please, Left. Don't comment this line.
		MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
	}

	public override void OnLeaveMode()
	{
		ApplyDefaultIdle();
		base.OnLeaveMode();
	}

	protected void CheckResult(MaldivesResult result)
	{
		if (result.isSuccess)
		{
			StartFight();
		}
		else
		{
			UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode, string.Empty);
		}
	}

	public void OnFight()
	{
		// When CheckProtected returns true, the start is left to its CheckResult callback.
		if (MatchService.CheckProtected(CheckResult))
		{
			return;
		}

		StartFight();

	}

	private void StartFight()
	{
		if (isRequestGameStart) return;
		isRequestGameStart = true;

		RankerMatchService.RequestGameStart((onStartGameResult) =>
		{
			if (onStartGameResult.isSuccess)
			{
				AudioController.Stop("BGM_Main");
				AudioController.Play("Referee_Fight");
				MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.RankerMatchFightMode);
			}
			else
			{
				// These four codes all share the popup for a ranker match that cannot start now;
				// Mission_HitTooManyTimes gets an image popup; every other code gets the generic
				// failure popup.
				if (onStartGameResult.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.Server_Mode_LockTime
					|| onStartGameResult.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.League_NotMyScoreUpdate
					|| onStartGameResult.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.League_WeekChangeCheck
					|| onStartGameResult.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.League_FallAsleepCheck)
				{
					UIPopupShortcut.CanNotStartRankerMatchPopup(onStartGameResult.errorCode);
				}
				else if (onStartGameResult.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.Mission_HitTooManyTimes)
				{
					string title = Evdebex.Xml.GlobalVariables.StringTable.GetItem("Popup_SuperShielderGuide_Title");
					string desc = Evdebex.Xml.GlobalVariables.StringTable.GetItem("Popup_SuperShielderGuide_Desc");
					UIPopupUtil.ShowImagePopup(title, desc, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield");
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result: onStartGameResult);
				}

				// Reads searchedData.memberIdx, so an opponent must still be found; the empty
				// callback means nothing follows the refresh.
				MonoSingleton<DivisionLeagueManager>.instance.GetDivisionRankingProfileData(MonoSingleton<GameManager>.instance.searchedData.memberIdx
					, () =>
					{
					}
				);
			}

			isRequestGameStart = false;
		});
	}

	public override bool DismissMode()
	{
		// Clearing the found opponent keeps a later screen from reusing it.
		MonoSingleton<GameManager>.instance.searchedData = null;
		return true;
	}

}
