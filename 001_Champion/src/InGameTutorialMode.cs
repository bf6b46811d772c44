/*
 * Fight mode used for in-game tutorial matches against an NPC, with a maximum-level tutorial
 * variant gated by CheckMaximumLvTutorial.showMaximumLvTutorial. Entering puts the mode into a
 * practice state with infinite time and full HP and DP; the TutorialRoundStart action later calls
 * GameStart to begin the real round or infinite mode, and OnRounding clears the practice flag. The
 * _practicing flag drives rounding, OnLeaveMode and the result callback: while it is true, leaving
 * ends practice instead of running normal cleanup, and a server result returns to the tutorial
 * select mode. RequestGameResult reports the match to ArcadeService unless the max-level tutorial
 * is active.
 */
using Evdebex.UserData;
using Evdebex.Xml;
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.Rewards;
using Evdebex.Shop;
using UnityEngine;
using System.Collections.Generic;
using TelteRex.Util;
using Evdebex.Tutorial;
using Champion.SceneManagement;
using TelteRex;

public class InGameTutorialMode : FightMode
{
    /// <summary>
    /// True during the pre-round practice phase: set at the end of OnEnterMode, cleared in
    /// OnRounding, and set again by DismissMode and the result callback.
    /// </summary>
    private bool _practicing = false;
    /// <summary>
    /// Whether this result counts as the first clear of the selected NPC; computed on entry from
    /// PCDataManager and can be raised to true by the server's clear progress.
    /// </summary>
    private bool _isFirstClear = false;

    /// <summary>
    /// Created only in PreProcessor for the max-level tutorial; otherwise null, and
    /// GetQualityAdapter returns it as is.
    /// </summary>
    private QualityAdaption qualityAdapter;

    public InGameTutorialMode() : base(GameType.InGameTutorialMode)
    {

    }

    public override bool rounding
    {
        get
        {
            const bool Success = true;
            if (_practicing)
            {
                // During practice, rounding means the round state check against Invalid returned
                // true; outside practice the base rule applies.
                return GameManager.instance.CheckRoundState(RoundState.Invalid) == Success;
            }
            else
            {
                return base.rounding;
            }
        }
    }
    public override bool practicing
    {
        get
        {
            return this._practicing;
        }
    }

    public override bool isShowEnemy
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Auto mode is never used in the tutorial.
    /// </summary>
    protected override bool CheckAutoMode()
    {
        return false;
    }

    /// <summary>
    /// ring_01 for the max-level tutorial, ring_02 for every other tutorial match.
    /// </summary>
    public override string GetBackgroundName(GameSceneData scene)
    {
        if (CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
            return "ring_01";
        else
            return "ring_02";
    }

    public override void PreProcessor()
    {
        //튜토리얼 체크
        if (TutorialManager.Use && CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
        {
            // The max-level tutorial always fights NPC 22001 and dims the screen fully until
            // OnEnterMode's tutorial callback undims it.
            Npc.instance.SelectNpc(22001);
            UIWaitResponse.instance.Dimmed(true, 1f);
            //조이스틱 리소스 로딩
            TutorialManager.instance.ShowUI();

            TutorialUI.instance.PreloadGestureSequences();

            // The adapter lives on a new scene GameObject; GetQualityAdapter exposes it.
            GameObject go = new GameObject("QualityAdapter");
            qualityAdapter = go.AddComponent<QualityAdaption>();
        }
        if (TutorialManager.Use && TutorialManager.instance.isTutorial)
        {
            TutorialManager.instance.ShowUI();
            TutorialUI.instance.PreloadGestureSequences();
        }

    }

    /// <summary>
    /// Infinite mode only sends infiniteModeStart to the FSM; a normal start sends roundStart and
    /// refills both boxers so the round begins at full HP and DP whatever happened in practice.
    /// </summary>
    public void GameStart(bool isInfiniteMode)
    {
        ShowBoxers();
        SetCurrentMode();

        if (isInfiniteMode)
        {
            fsm.SendEvent("infiniteModeStart");
        }
        else
        {
            fsm.SendEvent("roundStart");

            Character player = GameManager.player;
            float defaultHP = GameManager.player.maxHP;
            GameManager.player.curHP = defaultHP;
            // DP is set to the max HP value, not to a separate maximum.
            player.curDP = defaultHP;
            Character enemy = GameManager.enemy;
            defaultHP = GameManager.enemy.maxHP;
            GameManager.enemy.curHP = defaultHP;
            enemy.curDP = defaultHP;
        }

        AiManager.OnGameStart();

        PoolExtension.instance.PreRendering(this, "HitEffect");

        GameManager.instance.ResetCharacter();

        if (UIPanelManager.available)
        {
            // The as-cast expects a panel named RoundPanel of type UIRoundPanel whenever the panel
            // manager is available.
            var roundPanel = UIPanelManager.instance.FindPanel("RoundPanel") as UIRoundPanel;
            roundPanel.OnEnter();
        }
    }

    /// <summary>
    /// The first real round ends practice; infinite time is kept only for the max-level tutorial,
    /// so a normal tutorial round gets a running clock.
    /// </summary>
    protected override void OnRounding()
    {
        base.OnRounding();
        this._practicing = false;

        if (GameTime.isInfiniteTime)
        {
            if (CheckMaximumLvTutorial.instance.showMaximumLvTutorial == false)
            {
                GameTime.isInfiniteTime = false;
            }
        }
    }

    protected override void OnBreakTimeStart()
    {
        base.OnBreakTimeStart();
        // Lets the tutorial script react to the break between rounds.
        TutorialManager.instance.SendEvent("BreakTime");
    }

    public override void OnEnterMode()
    {
        // Max-level tutorial: the screen stays dimmed while TutorialID.InGameMaximumLv is shown,
        // and LoadingPanel is removed and the screen undimmed only in its completion callback.
        // Other tutorials undim at once, reset characters and preload.
        if (TutorialManager.Use && CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
        {
            UIWaitResponse.instance.Dimmed(true, 1f);
            TutorialManager.instance.Show(TutorialID.InGameMaximumLv, delegate
            {
                if (UIPanelManager.available)
                {
                    UIPanelManager.instance.Remove("LoadingPanel");
                }
                UIWaitResponse.instance.Dimmed(false, 0.47f);
            });
        }
        else
        { 

            UIWaitResponse.instance.Dimmed(false, 0.47f);
            GameManager.instance.ResetCharacter();
            this.PreloadImmediately();
        }

        // 컷씬에서 npc를 키홀수 있으므로 여기서 키는걸로...
        if (Npc.instance.selected != null)
        {
            GameManager.enemy.cachedGameObject.SetActive(true);
            // ShowTutorial reads Npc.instance.selected, so it runs only when an NPC is selected.
            ShowTutorial();
        }

        // Order: the FSM goes to menu, Initialization sets the timer and idles, practice mode
        // starts, and _practicing is set last so rounding uses the practice check only once entry
        // is done.
        fsm.SendEvent("menu");
        this.Initialization();

        this.ApplyDefaultIdle();
        GameManager.instance.PracticeModeStart();
        this._practicing = true;

        // First clear is true when the selected NPC is not yet cleared; if any availability check
        // fails the field keeps its previous value.
        if (PCDataManager.available == true && Npc.available == true && Npc.instance.selected != null)
        {
            this._isFirstClear = !PCDataManager.instance.IsClearNpc(Npc.instance.selected.npcID);
        }

        // Practice starts with both boxers at full HP, and DP equal to max HP.
        Character player = GameManager.player;
        float defaultHP = GameManager.player.maxHP;
        GameManager.player.curHP = defaultHP;
        player.curDP = defaultHP;
        Character enemy = GameManager.enemy;
        defaultHP = GameManager.enemy.maxHP;
        GameManager.enemy.curHP = defaultHP;
        enemy.curDP = defaultHP;
    }

	public override void Initialization()
	{
		base.Initialization();

        // The timer is set up from the configured round time and play time per round, then forced
        // to infinite time; OnRounding may switch that off later.
        GameTime.Init(Constants.instance.roundTime, Constants.instance.playTimePerRound);
        GameTime.isInfiniteTime = true;
        GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
        GameManager.enemy.Idle(GameManager.enemy.defaultIdleAnimName);
	}

	public override void OnLeaveMode()
	{
		this.ApplyDefaultIdle();

		// After a real round (_practicing false) this runs base leave and despawns text and hit
		// effects; during practice it stops any running tutorial, resets characters and ends
		// practice mode instead. Both paths then stop the countdown, clear the max-level flag and
		// drop preloaded gestures.
		if (this._practicing == false)
		{
			base.OnLeaveMode();
			PoolExtension.DespawnAll("TextEffect");
			EffectObject.DespawnAll();
		}
		else
		{
			this._practicing = true;

            if(TutorialManager.Use && TutorialManager.instance.isTutorial)
            {
                TutorialManager.instance.Stop();
            }

			GameManager.instance.ResetCharacter();
			GameManager.instance.PracticeModeEnd();
		}

		GameManager.instance.CountDownStop();

		// Clearing here makes the next entry a normal tutorial unless the flag is set again.
		CheckMaximumLvTutorial.instance.showMaximumLvTutorial = false;

        if (TutorialUI.instance != null)
        {
            TutorialUI.instance.DestroyPreloadGestures();
        }
	}

	public override bool DismissMode()
	{
		//연습모드에서는 시간경과에 의해서는 나가지지 않는다.
		//예상치못한 문제 노출 방지.. 
		this._practicing = true;
		return true;
	}


	/// <summary>
	/// Empty: tutorial results write no enemy data.
	/// </summary>
	protected override void WriteGameResultEnemyData()
	{
	}

	protected override void RequestGameResult()
	{
        // Skipped entirely for the max-level tutorial.
        if (CheckMaximumLvTutorial.instance.showMaximumLvTutorial) return;

		ArcadeService.GameResult((int)Npc.instance.selected.memberIdx,
			delegate (MaldivesResult result,
						List<PlayLog> logList,
						MatchResult matchResult,
						ArcadeClearProgress clearNpc)
			{
				if (result.isSuccess == false)
				{
					// On failure the server error popup is shown and the game returns to the
					// select mode without the steps below.
					UIPopupShortcut.CreateServerRequestFailed(result);
					GameManager.instance.ChangeGameMode(GameType.InGameTutorialSelectMode);
					return;
				}

                // A practice result goes back to the select mode; a real round prepares the arcade
                // result screen, upgrading first-clear when the server reports a clear for an NPC
                // that local data has not marked cleared yet.
                if (_practicing)
                {
                    GameManager.instance.ChangeGameMode(GameType.InGameTutorialSelectMode);
                }
                else
                {
                    if (clearNpc != null)
                    {
                        if (PCDataManager.instance.IsClearNpc(clearNpc.NpcID) == false)
                        {
                            _isFirstClear = true;
                        }
                    }
                    GameManager.instance.PrepareGameResult(GameType.ArcadeFightMode, 0, matchResult, _isFirstClear);
                }

                if (TutorialManager.Use)
                {
                    TutorialManager.instance.Stop();
                }
                // Afterwards the mode is back in practice state, with the tutorial stopped, play
                // logs refreshed and arcade match achievements recorded.
                this._practicing = true;

                PlayLogManager.instance.RefreshPlayLog(logList);

                AchievementManager.OnMatchEnd(Evdebex.MatchRound.MatchType.ARCADE);
                AchievementManager.OnAlways();
			});
	}

    public QualityAdaption GetQualityAdapter()
    {
        return qualityAdapter;
    }

    void ShowTutorial()
    {
        // Only NPCs flagged isTutorial in the arcade NPC table get a local tutorial.
        NpcCharacterData npc = Npc.instance.selected;
        ArcadeNpcData data = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNpcData(npc.npcID);
        if (data == null || data.isTutorial == false) return;

        // The tutorial number is the NPC id plus one, modulo 1000: npcID 22001 gives 22002 % 1000
        // = 2, so the name becomes InGame2Tutorial.
        int id = (npc.npcID + 1) % 1000;//처음 상대는 튜토리얼이 없다.

        string localTutorial = string.Format("InGame{0}Tutorial", id);
        if (TutorialManager.Use && TutorialManager.instance.ShowLocalTutorial(localTutorial, false))
        {
            // Only when the local tutorial is shown is the current panel told to apply its
            // tutorial UI.
            UIPanelManager.instance.BroadcastToCurPanel("ApplyInGameTutorialUI");
        }
    }
}
