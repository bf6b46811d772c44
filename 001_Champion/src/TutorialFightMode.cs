/*
 * Runs the intro tutorial fight. OnEnterMode sets up a dummy NPC opponent and the player from NPC
 * data, fills both fighters' HP and DP, starts practice with infinite round time and subscribes to
 * the tutorial's Finished event. While practicing, _isRoundReady decides rounding; OnRoundStart
 * clears it after enabling both fighters' sphere colliders. When the tutorial finishes, the mode
 * fades out, quits the game, loads character_create additively, changes outfits, plays the outro
 * sequence and then goes to character creation. Result requests and result events do nothing.
 */
using Evdebex.MatchRound;
using System.Collections;
using USSequencer = JaltaVan.USSequencer;
using Champion.SceneManagement;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Skill;
using Champion.UI;
using Champion.NewReplay;
using Champion.Util;

public class TutorialFightMode : FightMode
{
    const string OUTRO_SEQUENCE_NAME = "Tutorial_Outro";

    /// <summary>
    /// Set to true on mode entry and after each OnRounding, and false once the tutorial finishes,
    /// which hands rounding back to the base mode.
    /// </summary>
    bool _practicing;
    /// <summary>
    /// Starts true, so rounding reads false while practicing until OnRoundStart clears it.
    /// </summary>
    bool _isRoundReady;

    public TutorialFightMode() : base(GameType.TutorialFightMode)
    {
        _isRoundReady = true;
    }
    public override bool rounding
    {
        get
        {
            // Example: practicing with _isRoundReady still true gives rounding false.
            if (_practicing)
                return !_isRoundReady;
            return base.rounding;
        }
    }
    public override bool practicing
    {
        get
        {
            return _practicing;
        }
    }
    public override bool isShowEnemy
    {
        get
        {
            return true;
        }
    }
    public override bool pausable
    {
        get
        {
            return true;
        }
    }

    public override MatchType matchType
    {
        get
        {
            return MatchType.TUTORIAL;
        }
    }

    public override string GetBackgroundName(GameSceneData scene)
    {
        if (scene != null)
            return scene.backgroundName;
        return base.GetBackgroundName(scene);
    }

    protected override void OnRounding()
    {
        base.OnRounding();

        // Practice is set again after the base round start, so the practice rule for rounding
        // stays in force.
        _practicing = true;
    }
    protected override void StartGame()
    {
        base.StartGame();

        AiManager.SetActive(true);

        GameManager.keyRestrictions = CommandID.Invalid;
        AiManager.OnGameStart();
    }
    protected override void OnBreakTimeStart()
    {
        base.OnBreakTimeStart();
        MonoSingleton<IntroTutorialManager>.instance.SendEvent("BreakTime");
    }

    void InitBoxer()
    {
        // The constant table stores doubles, so each boxer ID is cast to int.
        int dummyBaseID = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.BoxerIDDummy);
        MonoSingleton<Npc>.instance.SelectNpc(dummyBaseID);

        int playerBaseID = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.BoxerIDUser);
        NpcCharacterData data = MonoSingleton<Npc>.instance.GetNpcData(playerBaseID);
        // If there is no player data, the player keeps their current setup, but ResetCharacter
        // still runs.
        if (data != null)
        {
            Character player = GameManager.player;

            // Existing skills are removed first, so afterwards the player has only the data's
            // skills, in the Default group.
            player.skillSystem.RemoveAll();
            player.skillSystem.AddSkills(Champion.Skill.SkillGroup.Default, data.skills);
            MonoSingleton<GameItemManager>.instance.ApplyGlove(player, data.outfitGear);
            MonoSingleton<GameItemManager>.instance.ApplyGearOptions(player, data.equippedGears, data.omegaSet);
            player.SetStats(data);
            GameItemManager.ApplyCostumes(player, data.costumeItems);

            // The tutorial manager receives the player's name and country code from the same NPC
            // data.
            MonoSingleton<IntroTutorialManager>.instance.playerName = data.name;
            MonoSingleton<IntroTutorialManager>.instance.countryCode = data.Country;
        }
        MonoSingleton<GameManager>.instance.ResetCharacter();

    }

    public override void OnEnterMode()
    {
        MonoSingleton<GameManager>.instance.roundSystem.Reset();
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.TUTORIAL);

        InitBoxer();
        fsm.SendEvent("menu");
        ApplyDefaultIdle();

        MonoSingleton<GameManager>.instance.PracticeModeStart();
        _practicing = true;

        // Both current HP and current DP are set to the fighter's maximum HP.
        GameManager.player.curHP = GameManager.player.maxHP;
        GameManager.player.curDP = GameManager.player.maxHP;
        GameManager.enemy.curHP = GameManager.enemy.maxHP;
        GameManager.enemy.curDP = GameManager.enemy.maxHP;

        GameTime.Init(MonoSingleton<Constants>.instance.roundTime, MonoSingleton<Constants>.instance.playTimePerRound);
        // Set after Init, so the round time from Constants is loaded but the round does not run
        // out.
        GameTime.isInfiniteTime = true;

        MonoSingleton<IntroTutorialManager>.instance.use = true;
        // OnTutorialFinished starts the fade, load and outro chain.
        MonoSingleton<IntroTutorialManager>.instance.Finished += OnTutorialFinished;

        // The base entry runs last, after the fighters, time and tutorial are set up.
        base.OnEnterMode();
    }

    public override void OnLeaveMode()
    {
        MonoSingleton<IntroTutorialManager>.instance.use = false;
        base.OnLeaveMode();
    }

    protected override void OnPreloadingDone()
    {
        base.OnPreloadingDone();

        LogManager.instance.UserAction(LogBase.ActionName.INTRO_LOADING);
    }

    public void OnRoundStart()
    {
        MonoSingleton<IntroTutorialManager>.instance.StartIngameTutorial();
        // Each fighter's collider is enabled only if that fighter has a SphereCollider.
        var player = GameManager.player.GetComponent<UnityEngine.SphereCollider>();
        if(player != null)
        {
            player.enabled = true;
        }
        var enemy = GameManager.enemy.GetComponent<UnityEngine.SphereCollider>();
        if (enemy != null)
        {
            enemy.enabled = true;
        }
        // From here on, rounding reads true while practicing.
        _isRoundReady = false;
    }

    /// <summary>
    /// Only the round system's KO event runs; the base KO handling is not called.
    /// </summary>
    protected override void OnKO()
    {
        MonoSingleton<GameManager>.instance.roundSystem.KoEvent();
    }

    protected override void WriteGameResultEnemyData()
    {
        // The result data is copied from the selected NPC, including gear slots 1 and 2 and its
        // skills.
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<Npc>.instance.selected.outfitGear;

        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<Npc>.instance.selected.stats;

        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<Npc>.instance.selected.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<Npc>.instance.selected.GetGearItem(2);
        GameManager.enemy.gameResultAttribute.Skills = MonoSingleton<Npc>.instance.selected.skills;
    }

    protected override void RequestGameResult()
    {
    }

    public override void GameResultEvent()
    {
    }

    void OnTutorialFinished()
    {
        // Cleared before the fade, so rounding falls back to the base mode's rule.
        _practicing = false;

        // OnFadeOut runs when the fade finishes and starts the loading coroutine.
        UIManager.instance.Fade(true, OnFadeOut);
    }
    void OnFadeOut()
    {
        StartCoroutine(WaitLoading());
    }
    void OnFadeIn()
    {
        MonoSingleton<SequenceManager>.instance.SetPlaybackRate(1f);
    }

    IEnumerator WaitLoading()
    {
        MonoSingleton<GameManager>.instance.QuitGame();
        // Captured before the additive load, so the camera deactivated afterwards is the one from
        // before character_create arrived.
        UnityEngine.Camera mainCamera = UnityEngine.Camera.main;
        var loadingNextScene = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("character_create", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        yield return loadingNextScene;
        CameraUtil.DeactiveMainCameras(mainCamera);
        SwitchBoxer();
        // OnSequenceFinished moves to CharacterCreate once this outro ends; the mode goes to
        // TutorialOutro straight after starting it.
        MonoSingleton<SequenceManager>.instance.Play(OUTRO_SEQUENCE_NAME, GameManager.player, GameManager.enemy, 0f, 1f, UnityEngine.PlayMode.StopAll, OnSequenceFinished);
        MonoSingleton<GameManager>.instance.Goto("TutorialOutro");
    }

    public void SkipOutro()
    {
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE02_SKIP);
        USSequencer seq = MonoSingleton<SequenceManager>.instance.GetSequence(OUTRO_SEQUENCE_NAME);
        // float.MaxValue is passed to UpdateSequencer so the outro's remaining time is stepped
        // over in one update.
        seq.UpdateSequencer(float.MaxValue);
    }

    void	SwitchBoxer()
	{
        // The enemy's glove and costumes come from the outro enemy's NPC data; the player goes
        // back to default costumes either way.
        int playerBaseID = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.BoxerIDOutroEnemy);
        NpcCharacterData data = MonoSingleton<Npc>.instance.GetNpcData(playerBaseID);
        if (data != null)
        {
            MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.enemy, data.outfitGear);
            GameItemManager.ApplyCostumes(GameManager.enemy, data.costumeItems);
        }

        GameItemManager.ApplyDefaultCostumes(GameManager.player);

        MonoSingleton<GameManager>.instance.ResetCharacter();
	}

    void OnSequenceFinished(USSequencer seq)
    {
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE02);
        MonoSingleton<GameManager>.instance.Goto("CharacterCreate");
    }

    public override bool Back()
    {
        // Back returns true on every path; while loading, or while the scene manager isn't done,
        // it does nothing else.
        if (isLoading)
            return true;

        if (!MonoSingleton<GameManager>.instance.sceneManager.isDone)
            return true;

        ShowQuitPopup();

        return true;
    }

    protected override void ShowQuitPopup()
    {
        const string POPUP_NAME = "ExitPopup";

        // Stops a second exit popup from opening while one is already showing.
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(POPUP_NAME))
            return;

        Intent data = null;

        // The game is paused and Resume set as the cancel action only when it isn't already
        // paused; otherwise the popup gets null data.
        if (!GameManager.paused)
        {
            data = new Intent();
            MonoSingleton<GameManager>.instance.Pause();
            data.AddIntentData("ON_CANCEL", new UIPopupActivity.OnClickAction(Resume));
        }

        UIPopupUtil.ShowPopup(POPUP_NAME, data, true);
    }

    void Resume()
    {
        // Called from the exit popup's cancel action.
        MonoSingleton<GameManager>.instance.Resume(false);
    }
}
