/*
 * Drives each round through its states: PlayerReady, then RoundCountNotify and RoundFightNotify
 * for the intro effects, then Rounding, RoundPaused for knockdowns, and RoundEnd. Each transition
 * method checks the current state first and returns false or does nothing on a mismatch.
 * GameManager holds the round counter and the fighters, GameTime the clock and UIPanelManager the
 * round panel. Replay events are stamped with GameTime.totalTime.
 */
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using Champion.NewReplay;

public class RoundSystem : GameTimeComponent, MatchEventHandler, IEventSystemHandler
{
	/// <summary>
	/// Starts as Invalid; Reset returns it there and OnEndGame forces RoundEnd.
	/// </summary>
	protected RoundState _roundState = RoundState.Invalid;
	protected GameObject _parentObj;
	protected GameObject _instEffect;

    public RoundSystem(GameManager parent)
		:base(parent)
    {
    }

    public RoundState roundState
    {
        get { return _roundState; }
        private set { _roundState = value; }
    }

    /// <summary>
    /// Caches the PanelRoot-tagged object; while none exists, each access searches again and yields
    /// null.
    /// </summary>
    protected Transform parentTransform
    {
        get
        {
            if (_parentObj == null)
            {
                _parentObj = GameObject.FindGameObjectWithTag("PanelRoot");
            }
            return _parentObj != null ? _parentObj.transform : null;
        }
    }

    /// <summary>
    /// Does nothing while paused, while replaying or when the state is not Rounding.
    /// </summary>
    public override void UpdateRoundTime()
    {
        if (GameManager.paused || ReplayManager.instance.replaying)
            return;

        bool isRounding = roundState == RoundState.Rounding;

        if (false == isRounding)
            return;

		// Only an exact zero ends the round, and the end is requested through GameManager rather
		// than by calling RoundEnd here.
		if(GameTime.leftRoundTime == 0.0f)
		{
			GameManager.instance.RoundEnd();
            return;
        }
    }

    public override void Reset()
    {
		// Clears the pause flag on the field, bypassing the Paused setter and its input toggling.
		_roundState = (RoundState.Invalid);
		GameTime.Reset(); 
		_isPaused = false;
	}
	
	public bool IsRoundPossible()
    {
		// Falls back to 3 without Constants; since RoundStart increments the counter, with 3
		// rounds this is true for counts 0 to 2.
		int roundCount = 3;	// 기본값
		if (Constants.instance != null)
			roundCount = Constants.instance.roundCount;

		var result = (roundCount <= GameManager.instance.currentRoundCount) ? false : true;
		return result;
	}

	/// <summary>
	/// 현재 라운드가 마지막 라운드인지 체크 한다.
	/// </summary>
	public bool IsLastRound()
	{
		// In a photo match every round counts as the last.
		if (GameManager.instance.isPhotoMatch)
			return true;

		int roundCount = 3;	// 기본값
		if (Constants.instance != null)
			roundCount = Constants.instance.roundCount;

		// The counter includes the running round, so the third of 3 rounds reads 3.
		return (GameManager.instance.currentRoundCount == roundCount ? true : false);
	}

	// 현재 라운드 진행상태와 state가 같은지 체크한다.
	public bool CheckState(RoundState state)
	{
		return roundState == state;
	}

	/// <summary>
	/// 라운드 시작할 준비
	/// </summary>
	public bool PlayerReady()
    {
		// Refused only while a round is running; any other state, RoundEnd included, rearms the
		// sequence.
		if (CheckState(RoundState.Rounding))
			return false;
		roundState = RoundState.PlayerReady;

		if (UIPanelManager.instance && UIPanelManager.instance.IsPanelActive("RoundPanel") == false)
			UIPanelManager.instance.BringInPanel("RoundPanel");

        GameManager.player.Idle();
        GameManager.enemy.Idle();

        GameManager.instance.ResetPosition();
        NewReplayManager.instance.Record(new NewReplayEventPlayerReady(GameTime.totalTime));
        return true;
	}

	// 무한대전모드를 실행한다.
	public bool InfiniteModeStart()
	{
		// Skips the ready, count and fight steps and leaves the round counter untouched.
		if (UIPanelManager.instance && UIPanelManager.instance.IsPanelActive("RoundPanel") == false)
			UIPanelManager.instance.BringInPanel("RoundPanel");

		GameManager.player.Idle();
		GameManager.enemy.Idle();

		GameManager.instance.ResetPosition();

		RoundStartInit();
		roundState = (RoundState.Rounding);
		ShowRoundButtons(true);

		AiManager.OnRoundStart();
		SoundManager.OnRoundStart();

        // Set after the GameTime.Init inside RoundStartInit, so infinite time is applied last.
        GameTime.Reset();
        GameTime.isInfiniteTime = true;

		GameManager.player.InitSkillAbility(VipManager.instance.GetVipOption(true));
		GameManager.enemy.InitSkillAbility(VipManager.instance.GetVipOption(false));

        InputManager.instance.isMultiTouchEnabled = true;

        return true;
	}

	/// <summary>
	/// 라운드 시작 버튼및 점프 버튼 보여주는 함수
	/// </summary>
    public void ShowRoundButtons(bool show, bool force = false)
	{
		UIPanelActivity panel = UIPanelManager.instance.FindPanel("RoundPanel");
		if (panel == null)
		{
			return;
		}

		UIRoundPanel roundPanel = panel.GetComponent<UIRoundPanel>();
		if(roundPanel == null)
		{
			return;
		}

		// Forced calls only set the flag, skipping the GameManager check, the tutorial branch and
		// the mega punch update.
		if(force)
		{
			roundPanel.isShowRoundButtons = show;
			return;
		}

		if (GameManager.available == true) {
			// In tutorial fight mode the tutorial layout is applied and show is ignored.
			if (GameManager.instance.curGameMode.ModeId != GameType.TutorialFightMode) {
				roundPanel.isShowRoundButtons = show;

				if (show) {
					bool mega = GameManager.player.canUseMegaPunch;
					roundPanel.SendMessage ("OnMegaPunchButtonEnable", mega);
				}
			} else {
				roundPanel.ApplyInGameTutorialUI();
			}
		}
	}

	/// <summary>
	/// 라운드 시작 선언
	/// </summary>
	public bool RoundCountNotify()
    {
		// After the last round IsRoundPossible fails, so this returns false and the state stays
		// PlayerReady.
		if (roundState.Equals(RoundState.PlayerReady) && IsRoundPossible())
		{
			roundState = RoundState.RoundCountNotify;
			UIPanelActivity panel = UIPanelManager.instance.FindPanel("RoundPanel");
			if (panel != null)
				panel.SendMessage("RefreshNewRound");

            // ShowEffect reads the new state; with the counter at 0 it shows RoundTitle_1.
            ShowEffect();
			return true;
		}
		return false;
    }

    /// <summary>
    /// 라운드 FIGHT 선언
    /// </summary>
    public bool RoundFightNotify()
    {
        if (roundState.Equals(RoundState.RoundCountNotify))
        {
            roundState = RoundState.RoundFightNotify;
            ShowEffect();
            return true;
        }
        return false;
    }

	/// <summary>
	/// 라운드 시작
	/// </summary>
	// RoundPanel의 라운드 시작 버튼을 누르면 실행 된다.
	public bool RoundStart()
    {
		// From RoundPaused, the start button acts as a resume.
		if (roundState.Equals(RoundState.RoundFightNotify))
		{
			// Runs before the increment, so its zero check marks the match's first round.
			RoundStartInit();
			roundState = (RoundState.Rounding);

			ShowRoundButtons(true);

			GameManager.instance.currentRoundCount++;

			AiManager.OnRoundStart();
			SoundManager.OnRoundStart();

			if (SuperrichMissionManager.instance.isMissionActive)
			{
				SuperrichMissionManager.instance.UpdateRound(GameManager.instance.currentRoundCount);
			}

			InputManager.instance.isMultiTouchEnabled = true;

			return true;
		}
		else if (roundState.Equals(RoundState.RoundPaused))
		{
			return RoundResume();
		}
		return false;
    }

	// 라운드 시작시 초기화 해줘야 할 것.
	public void RoundStartInit()
	{
		GameTime.Init(Constants.instance.roundTime, Constants.instance.playTimePerRound);
		// Runs once per match; matches of type NONE keep their current HP and DP.
		if(GameManager.instance.currentRoundCount == 0)
		{
			if (GameManager.instance.curGameMode.ModeId != GameType.TutorialFightMode && 
				GameManager.instance.isPhotoMatch == false && 
				GameManager.instance.matchType != MatchType.NONE) {
				GameTime.Reset ();
			}
	

			GameManager.player.InitSkillAbility(VipManager.instance.GetVipOption(true));
			GameManager.enemy.InitSkillAbility(VipManager.instance.GetVipOption(false));

			if (GameManager.instance.matchType != MatchType.NONE)
			{
				GameManager.player.curDP = GameManager.player.curHP = (GameManager.player.maxHP);
				GameManager.enemy.curDP = GameManager.enemy.curHP = (GameManager.enemy.maxHP);
			}
		}
	}

    /// <summary>
    /// 라운드 종료
    /// </summary>
    public bool RoundEnd()
    {
		// Repeated calls return false, so the result or break time starts only once per round.
		if (roundState.Equals(RoundState.RoundEnd))
			return false;

        roundState = RoundState.RoundEnd;
		GameTime.ResetRound();

		AiManager.OnRoundEnd();
		SoundManager.OnRoundEnd();

		UIPanelManager.instance.BroadcastToCurPanel("OnRoundEnd");
        if (TutorialManager.Use)
        {
            TutorialManager.instance.GuideTutorialEnd();
        }

		InputManager.instance.isMultiTouchEnabled = false;

        // The HP rate is normalised HP times 100, rounded up: 0.423 gives 43.
        if (IsLastRound())
        {
            if (SuperrichMissionManager.instance.isMissionActive)
            {
                SuperrichMissionManager.instance.UpdateHPRate(Mathf.CeilToInt(GameManager.player.normalizeHP * 100f));
            }
            if(GameManager.instance.Surrending == false){
                GameManager.instance.GameResult();
            }
        }
        else
        {
            GameManager.instance.BreakTimeStart();
            NewReplayManager.instance.Record(new NewReplayEventBreakTimeStart(GameTime.totalTime));
        }

		return true;
    }

	// 라운드 종료가 아닌 일시중지. 유리조각이나 필살기, 방해타임 등.
	public void DownEvent()
	{
		// Only a running round becomes RoundPaused; the effect, buttons and multi-touch below
		// apply in any state.
		if (roundState.Equals(RoundState.Rounding))
		{
			roundState = RoundState.RoundPaused;
		}
		if(IntroTutorialManager.instance.use == false)
		{
			ShowEffect();
		}

		// Forced, so the button flag clears even in tutorial mode.
		ShowRoundButtons(false,true);

		InputManager.instance.isMultiTouchEnabled = true;
	}

    /// <summary>
    /// 라운드 일시중지
    /// </summary>
    public void Pause()
    {
        // Unlike DownEvent, changes only the state.
        if (roundState != RoundState.Rounding)
            return;
        roundState = RoundState.RoundPaused;
	}

	/// <summary>
	/// 라운드 재시작
	/// </summary>
	public void Resume()
	{
		// Resumes only from RoundPaused, without RoundResume's effects, buttons, AI or sound
		// calls.
		if (roundState != RoundState.RoundPaused)
			return;
        InputManager.instance.IsCharControlInputActivation = true;
		roundState = RoundState.Rounding;
	}

	public void NotifyRoundResume()
	{
		ShowRoundButtons(true);
	}

    // 라운드 진행 가능
	public bool RoundResume()
    {
        if (roundState != RoundState.RoundPaused)
			return false;

		// Fight is shown only when round time is left.
		if (GameTime.leftRoundTime > 0)
        {
			UIPanelManager.instance.ShowRoundEffect("Fight", UIPanelManager.RoundPanelName);
		}

		roundState = (RoundState.Rounding);
        // ShowEffect has no Rounding case, so it passes an empty effect name.
        ShowEffect();

		ShowRoundButtons(true);

		AiManager.OnRoundResume();
		SoundManager.OnRoundResume();

		InputManager.instance.isMultiTouchEnabled = true;

        InputManager.instance.IsCharControlInputActivation = true;
        // Tutorials switch character control back off and receive a ROUND RESUME event.
        if (TutorialManager.Use)
        {
            InputManager.instance.IsCharControlInputActivation = false;
            TutorialManager.instance.SendEvent("ROUND RESUME");
        }
        return true;
    }

	// KO를 당했다.
	public void KoEvent()
	{
        SequenceManager.instance.Stop();

		if (UISystemMessage.instance != null)
		{
			UISystemMessage.instance.Write(string.Empty, 0);
		}

		if (Champion.UI.UIManager.available)
		{
			Champion.UI.UIManager.instance.Notify("OnKo");
		}

		ShowKoEffect();

		InputManager.instance.isMultiTouchEnabled = false;

		// The downed fighter loses recovery, cries and gets the KO-down result flag.
		Character downPlayer = GameManager.instance.downPlayer;
		if (downPlayer != null)
		{
            downPlayer.SetRecoveryRollup(false);
            downPlayer.Expression(ExpressionType.Cry, 0f);
            downPlayer.gameResultAttribute.isKoDown = true;
        }

		// Counter 1 is the first round; the fighter who was not knocked down gets the first-round
		// KO win.
		if(GameManager.instance.currentRoundCount == 1)
		{
			if(GameManager.IsPlayer(downPlayer))
			{
				GameManager.enemy.gameResultAttribute.is1RoundKoWin = true;
			}
			else
			{
				GameManager.player.gameResultAttribute.is1RoundKoWin = true;
			}
		}

		// Only the enemy going down counts as a KO win for the mission.
		if (GameManager.IsPlayer(downPlayer) == false && SuperrichMissionManager.instance.isMissionActive)
		{
			SuperrichMissionManager.instance.SetIsKOWin(true);
			SuperrichMissionManager.instance.UpdateHPRate(Mathf.CeilToInt(GameManager.player.normalizeHP * 100f));
		}
	}

	private void ShowKoEffect()
	{
		string effectString = "KO";
		// Suffixes apply only when the enemy is down, with Perfect taking precedence over Clean:
		// KO, KO_Perfect or KO_Clean.
		if(GameManager.IsPlayer(GameManager.instance.downPlayer) == false)
        {
            if (GameManager.instance.isPerfect)
            {
                effectString += "_Perfect";
            }
            else if ((bool)GameManager.instance.isCleanKO)
			{
				effectString += "_Clean";
			}
		}
		UIPanelManager.instance.ShowRoundEffect(effectString, UIPanelManager.RoundPanelName);
        NewReplayManager.instance.Record(new NewReplayEventShowRoundEffect(GameTime.totalTime, effectString));

        // The replay then waits two seconds.
        NewReplayManager.instance.Record(new NewReplayEventWaitForSeconds(GameTime.totalTime, 2));
	}

	// 라운드 시작 전 이펙트 보여주기
	protected void ShowEffect()
	{
		string effect = string.Empty;
		// RoundCountNotify gives RoundTitle_ with the next round number, RoundFightNotify gives
		// Fight and RoundPaused gives Down; other states give an empty name.
		switch (roundState)
		{
			case RoundState.PlayerReady:
				break;
			case RoundState.RoundCountNotify:
				effect = string.Format("RoundTitle_{0}",GameManager.instance.currentRoundCount + 1);
				break;
			case RoundState.RoundEnd:
				break;
			case RoundState.RoundFightNotify:
				effect = "Fight";
				break;
			case RoundState.RoundPaused:
				effect = "Down";
				break;
			default:
				break;
		}

		GameObject roundEffectObj = UIPanelManager.instance.ShowRoundEffect(effect, UIPanelManager.RoundPanelName);
        // The effect object also goes to the intro tutorial when one exists.
        if (IntroTutorialManager.instance != null)
        {
            IntroTutorialManager.instance.SetFightEffect(roundEffectObj);
        }
		
	}

	#region MatchEventHandler
	public void OnStartGame(MatchType matchType)
	{
	}

	/// <summary>
	/// Sets RoundEnd without the effects, result or break time that RoundEnd() triggers.
	/// </summary>
	public void OnEndGame()
	{
		_roundState = RoundState.RoundEnd;
	}

	#endregion
}
