/*
 * Fight mode for knockout matches, in which health and rage carry over between matches through
 * KnockoutManager. StartGame loads each fighter's stored DP and rage, applies the player's
 * character buff and switches the clock to infinite time. During the fight, CheckPlayerFirstHit
 * either saves DP at once when the player is down or starts a coroutine that saves it every
 * configured term. Ending or leaving stops that coroutine and restores finite time. The result
 * request reports analytics from BuildAnalytics and hands the merged rewards to GameManager.
 */
using MatchRound = Evdebex.MatchRound;
using Evdebex;
using Evdebex.KnockOutGame;
using TelteRex;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Evdebex.UserData;
using Evdebex.Rewards;
using Champion.Knockout;

public class KnockoutFightMode : FightMode
{
    /// <summary>
    /// Handle of the periodic DP save from UpdateDP; null while no save loop runs.
    /// </summary>
    private Coroutine updateDPCoroutine = null;

    public KnockoutFightMode() : base (GameType.KnockoutFightMode)
    {
    }

    private bool isUpdatingDP { get { return updateDPCoroutine != null; } }

    public override bool pausable   // 녹아웃은 pausable 입니다.
    {
        get
        {
            return true;
        }
    }

    public override MatchRound.MatchType matchType { get { return MatchRound.MatchType.KNOCKOUT; } }

    public override string GetBackgroundName(Champion.SceneManagement.GameSceneData scene)
    {
        string bgName = MonoSingleton<KnockoutManager>.instance.BackgroundName;
        if (string.IsNullOrEmpty(bgName))
        {
            return base.GetBackgroundName(scene);
        }
        else
        {
            return bgName;
        }
    }

    /// <summary>
    /// The callback merges interval and win rewards into one list, skipping either when null. It
    /// then refreshes the play log, passes the rewards and earned knockout points to GameManager,
    /// and records achievements, with the win achievement added only when the player won.
    /// </summary>
    protected override void RequestGameResult()
    {
        MonoSingleton<KnockoutManager>.instance.RequestMatchResult(
            BuildAnalytics(),
            (MaldivesResult result, KnockoutService.CommonInfo commonInfo, KnockOutPlayerInfo knockoutInfo, List<KnockOutGameInfo> knockoutPlayer, List<RewardItem> knoutIntervalReward, List<RewardItem> knoutWinReward, int addKpointCount, List<PlayLog> logList) => 
            {
                List<RewardItem> allRewardItems = new List<RewardItem>();
                if (knoutIntervalReward != null)
                    allRewardItems.AddRange(knoutIntervalReward);
                if(knoutWinReward != null)
                    allRewardItems.AddRange(knoutWinReward);

                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(logList);
                MonoSingleton<GameManager>.instance.PrepareKnockoutGameResult(allRewardItems, addKpointCount);

                AchievementManager.OnMatchEnd(MatchRound.MatchType.KNOCKOUT);
                if (MonoSingleton<GameManager>.instance.isPlayerWin == true)
                {
                    AchievementManager.OnKOMatchWin();
                }

                return;
            });
    }

    /// <summary>
    /// Surrender outranks the win flag: a surrendering player is reported as FORFIET even if
    /// GameManager records a win. DP recovery is added only on a player win, and the result is
    /// capped at ceil(maxHP). For example, maxHP 1000, curDP 950.2 and recovery 80 give min(1000,
    /// 1031) = 1000. Rage is sent as a whole percentage, rounded, e.g. 0.456 becomes 46, or 0 while
    /// rage mode is active.
    /// </summary>
    private KnockOutMatchAnalytics BuildAnalytics()
    {
        Character player = GameManager.player;
        Character enemy = GameManager.enemy;

        var winner = MatchRound.eWinnerType.PLAYER;
        if (GameManager.player.gameResultAttribute.isSurrender)
        {
            winner = MatchRound.eWinnerType.FORFIET;
        }
        else
        {
            winner = MonoSingleton<GameManager>.instance.isPlayerWin ? MatchRound.eWinnerType.PLAYER : MatchRound.eWinnerType.ENEMY;
        }

        float recoverDp = 0;
        if (winner == MatchRound.eWinnerType.PLAYER)
        {
            recoverDp = KnockoutManager.GetDPRecovery(player);
        }

        var analytics = new KnockOutMatchAnalytics()
        {
            Winner = winner,
            PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
            EnemyMemberIdx = MonoSingleton<KnockoutManager>.instance.pickedNpcData.MemberIdx,

            PLAYER_CURRENT_DP = Mathf.Min(Mathf.CeilToInt(player.maxHP), Mathf.CeilToInt(player.curDP + recoverDp)),
            PLAYER_CURRENT_RP = (player.isRage) ? 0 : Mathf.RoundToInt(player.rageGauge * 100f),
            PLAYER_MEGA_COUNT = player.gameResultAttribute.megaPunchSuccessfulCount,
            NewReplayData = MonoSingleton<NewReplayManager>.instance.replayData,

            ENEMY_CURRENT_DP = Mathf.CeilToInt(enemy.curDP),
            ENEMY_CURRENT_RP = (enemy.isRage) ? 0 : Mathf.RoundToInt(enemy.rageGauge * 100f),
        };

        return analytics;
    }

    protected override void WriteGameResultEnemyData()
    {
        //리텐션은 상대 데이터를 Json으로 결과에 넘길 필요가 없으므로 아무 것도 안함.
        return;
    }

    protected override void StartGame()
    {
        // Stored stats exist only when KnockoutManager has them; without them the fighter keeps
        // its defaults.
        var i = MonoSingleton<KnockoutManager>.instance.CurrentCharacterInfo;
        if (i != null)
        {
            // The buff is applied before HP is overwritten, and the stored current_dp is written
            // to both curHP and curDP.
            ApplyKnockoutBuff();

            GameManager.player.curHP = i.current_dp;
            GameManager.player.curDP = i.current_dp;
            // Stored rage is a percentage, so 45 becomes a 0.45 gauge, the inverse of the *100
            // used when saving.
            GameManager.player.SetRageInitGauge(i.current_rp / 100.0f);
        }

        var j = MonoSingleton<KnockoutManager>.instance.CurrentOpponentInfo;
        if (j != null)
        {
            GameManager.enemy.curHP = j.current_dp;
            GameManager.enemy.curDP = j.current_dp;
            GameManager.enemy.SetRageInitGauge(j.current_rp / 100.0f);
        }


        UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
        if (roundPanel != null)
        {
            // Clears the damage trail on the HP sliders after the stored values replace full
            // health.
            roundPanel.ResetSliderDamage();
        }

        MonoSingleton<NewReplayManager>.instance.enemyProfile = MonoSingleton<KnockoutManager>.instance.pickedNpcData;
        base.StartGame();

        // Clears any stale handle so the first CheckPlayerFirstHit of this fight can start the
        // save loop.
        updateDPCoroutine = null;
        GameTime.isInfiniteTime = true;
        AiManager.OnGameStart();
    }

    protected override void ApplyAi()
    {
        // After the base setup, the enemy's AI is swapped for the online AI chosen by the picked
        // NPC's integer SCORE, and its agent is fed the enemy play data from KnockoutManager.
        base.ApplyAi();

        var aimgr = MonoSingleton<AiManager>.instance;
        aimgr.SelectAi(GameManager.enemy, aimgr.GetOnlineAi((int)MonoSingleton<KnockoutManager>.instance.pickedNpcData.SCORE));

        var agent = aimgr.FindAgent(GameManager.enemy);
        if (agent != null)
        {
            agent.Set(MonoSingleton<KnockoutManager>.instance.enemyGamePlayData);
        }
    }

    /// <summary>
    /// Looks up one buff by the current character's id and returns without change when there is
    /// none. Each kind scales a fixed group of the player's stats by buffValue, three stats for
    /// most kinds and one for recovery. The ENERMY-named kinds also scale the player's own stats,
    /// as written. Unknown kinds change nothing.
    /// </summary>
    protected void ApplyKnockoutBuff()
    {
        var i = MonoSingleton<KnockoutManager>.instance;
        var buffData = i.GetBuffData(i.CurrentCharacterInfo.character_id);

        if (buffData == null)
        {
            return;
        }

        var p = GameManager.player;
        switch (buffData.buffKind)
        {
            case KnockoutBuffData.BuffType.PLAYER_ATT:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Str, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Effect, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_CC, buffData.buffValue);
                break;
            case KnockoutBuffData.BuffType.PLAYER_DEF:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Guard, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Dodge, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_HP, buffData.buffValue);
                break;
            case KnockoutBuffData.BuffType.PLAYER_RECOVERY:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Hp_recovery, buffData.buffValue);
                break;
            case KnockoutBuffData.BuffType.PLAYER_SPEED:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Body, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Foot, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Tec, buffData.buffValue);
                break;
            case KnockoutBuffData.BuffType.PLAYER_REPLEX:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Coor, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Mental, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Def, buffData.buffValue);
                break;

            case KnockoutBuffData.BuffType.ENERMY_SPEED_REDUCE:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Rural, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Semi, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Infighitng, buffData.buffValue);
                break;
            case KnockoutBuffData.BuffType.ENERMY_REPLEX_REDUCE:
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Punch_Power, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Clinch_Power, buffData.buffValue);
                p.stats.SetStatsScaling(Evdebex.Stat.StatType.BASE_Kick_Power, buffData.buffValue);
                break;
            default:
                break;
        }
    }

    protected override void OnEndGame()
    {
        // The save loop is stopped before the base end-of-game logic runs, so no DP update is sent
        // after the match ends.
        if (updateDPCoroutine != null)
        {
            StopCoroutine(updateDPCoroutine);
            updateDPCoroutine = null;
        }

        base.OnEndGame();
        GameTime.isInfiniteTime = false;
    }

    public override void OnLeaveMode()
    {
        if (updateDPCoroutine != null)
        {
            StopCoroutine(updateDPCoroutine);
            updateDPCoroutine = null;
        }
             
        base.OnLeaveMode();
        // Finite time is restored after the base leave logic, mirroring the switch to infinite
        // time in StartGame.
        GameTime.isInfiniteTime = false;
    }

    /// <summary>
    /// When the player is down, current DP (rounded up) and rage percentage (rounded down) are
    /// saved at once and the periodic loop is stopped. Otherwise the loop is started once; later
    /// calls do nothing while it runs. A call after a knockdown can start it again.
    /// </summary>
    public void CheckPlayerFirstHit()
    {
        if (GameManager.player.isDown)
        {
            MonoSingleton<KnockoutManager>.instance.RequestUpdateDP(
                    Mathf.CeilToInt(GameManager.player.curDP),
                    Mathf.FloorToInt(GameManager.player.rageGauge * 100));

            if (updateDPCoroutine != null)
            {
                StopCoroutine(updateDPCoroutine);
                updateDPCoroutine = null;
            }
            return;
        }

        if (isUpdatingDP)
            return;

        updateDPCoroutine = StartCoroutine(UpdateDP());
    }

    /// <summary>
    /// Sends an update immediately, then once every term seconds until stopped. A term of zero or
    /// less disables periodic saving. Rage is floored here, so a 0.456 gauge is saved as 45 while
    /// BuildAnalytics reports 46.
    /// </summary>
    private IEnumerator UpdateDP()
    {
        int term = MonoSingleton<Constants>.instance.KnonkoutUserDPSaveTerm;

        if (term <= 0)
            yield break;

        while (true)
        {
            MonoSingleton<KnockoutManager>.instance.RequestUpdateDP(
                Mathf.CeilToInt(GameManager.player.curDP),
                Mathf.FloorToInt(GameManager.player.rageGauge * 100));

            yield return YieldInstructionCache.WaitForSeconds(term);
        }
    }
}
