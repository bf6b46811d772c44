/*
 * Plays a queue of recorded match data as bot-versus-bot fights, reusing the FSM and fade of the
 * "LeagueFight" mode. On entry it reads the "Simulations" list and the "Tournament" flag from the
 * game context. It loads the first match into ReplayService and sends VIP lookups to the current
 * match's profiles. After each game it returns to the menu and dequeues the next match. In
 * tournament mode, each pair of winners becomes a new match added to the end of the queue.
 */
using System.Collections.Generic;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.NewReplay;
using Evdebex.UserData;

public class MatchSimulationMode : FightMode {
    public override MatchType matchType => MatchType.BotFight;

    private Queue<NewReplayData> simulations;
    private NewReplayData currentSimulation;
    private int simulationCount;

    private bool isTournament;
    private Queue<MatchUserProfile> winners = new Queue<MatchUserProfile>();

    public MatchSimulationMode() : base(GameType.MatchSimulation) {
        
    }

    public override void OnEnterMode() {
        // The borrowed FSM and fade are assigned before base.OnEnterMode runs.
        FightMode mode = GameManager.instance.GetGameMode<FightMode>("LeagueFight");
        if (mode != null) {
            this.fsm = mode.FSM;
            this.fade = mode.Fade;
        }
            
        base.OnEnterMode();

        Intent context = GameManager.instance.GetContext();
        if (context != null) {
            List<NewReplayData> simulations = context.GetValue<List<NewReplayData>>("Simulations");
            if (simulations != null)
            {
                InitSimulation(simulations);
                // Only the first match is loaded here; each later one is dequeued when the
                // previous game ends.
                NextSimulation();
            }
            isTournament = context.GetValue<bool>("Tournament");
        }
        
        // While this mode is active, VIP options come from the simulated profiles; OnLeaveMode
        // clears the hook.
        VipManager.instance.alterGetVipOption = GetVipOption;
        
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();

        if (VipManager.available)
        {
            VipManager.instance.alterGetVipOption = null;
        }
        
    }

    VipOption GetVipOption(bool player)
    {
        // With no current simulation or profile, a default VipOption is returned.
        VipOption vipOption = new VipOption();

        MatchUserProfile profile = GetUserProfile(player);
        if (profile != null)
            vipOption.Set(profile.VipData);

        return vipOption;
    }
    

    private void InitSimulation(List<NewReplayData> initialRound) {
        simulations = new Queue<NewReplayData>(initialRound);
        simulationCount = 0;
        winners.Clear();
    }

    private void NextSimulation() {
        // When the queue is empty, currentSimulation keeps pointing at the last finished match.
        if (simulations == null || simulations.Count == 0) {
            return;
        }

        currentSimulation = simulations.Dequeue();
        ReplayService.Init(currentSimulation);

        ++simulationCount;
    }

    protected override void StartGame() {
        base.StartGame();

        GameManager.instance.Reset();
        AiManager.OnGameStart();
    }

    protected override void ApplyAi() {
        if (!AiManager.available) {
            return;
        }

        AiManager aiMgr = AiManager.instance;

        foreach (Character boxer in GameManager.boxers) {
            aiMgr.EnableAgent(boxer);
            
            MatchUserProfile userProfile = GetUserProfile(GameManager.IsPlayer(boxer));
            // The profile's SCORE picks the online AI, and a missing profile counts as score 0.
            int score = userProfile != null ? (int)userProfile.SCORE : 0; 
            int aiId = aiMgr.GetOnlineAi(score);
            aiMgr.SelectAi(boxer, aiId);

            AiAgent aiAgent = aiMgr.FindAgent(boxer);
            if (aiAgent != null)
            {
                GamePlayData commandDelay = null;
                aiAgent.Set(commandDelay);
            }
        }

        NpcBreakTimeFunctionDetermined.instance.Set(null);
    }

    /// <summary>
    /// Returns the same SCORE-based value that ApplyAi uses to choose the AI.
    /// </summary>
    public override int GetCommandDelayId(Character target) {
        bool isPlayer = GameManager.IsPlayer(target);
        MatchUserProfile userProfile = GetUserProfile(isPlayer);
        return userProfile != null ? (int)userProfile.SCORE : 0;
    }

    private MatchUserProfile GetUserProfile(bool player) {
        if (currentSimulation == null)
        {
            return null;
        }
        return player ? currentSimulation.playerProfile : currentSimulation.enemyProfile;
    }

    protected override void OnEndGame() {
        if (isTournament)
        {
            // isPlayerWin is used as the side flag, so this gets the winning side's profile.
            MatchUserProfile winner = GetUserProfile(GameManager.instance.isPlayerWin);
            if (winner != null)
            {
                winners.Enqueue(winner);

                // With four starting matches, the winners of matches 1 and 2 form match 5 and the
                // winners of 3 and 4 form match 6. Those two winners form match 7, and the final
                // winner stays queued without a pair.
                if (winners.Count == 2)
                {
                    var singleSimulation = new NewReplayData();
                    
                    singleSimulation.playerProfile = winners.Dequeue();
                    singleSimulation.enemyProfile = winners.Dequeue();
                    
                    simulations.Enqueue(singleSimulation);
                }
            }
        }
        
        base.OnEndGame();

        SendFsmEvent("menu");
        // Dequeuing after base.OnEndGame keeps the finished match's profiles in place during
        // end-of-game handling.
        NextSimulation();
    }

    protected override void RequestGameResult()
    {
        // The result is settled locally by ending the game directly, then the next content is
        // preloaded.
        OnEndGame();
        PreloadAsync();
    }

    protected override void WriteGameResultEnemyData()
    {
    }
}
