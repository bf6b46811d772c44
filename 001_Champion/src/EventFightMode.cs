/*
 * Runs fights for event-league matches and reports them as the AdventureNormal match type. It
 * fills the enemy's result attributes from the selected NPC. It sends the result through
 * EventLeagueManager, whose callback prepares the result screen and refreshes the play logs. The
 * player wins only by a knockdown of the enemy; any ending without a KO counts as a loss.
 */
using System.Collections.Generic;
using TelteRex;
using Evdebex;
using Evdebex.Gacha;
using Evdebex.MatchRound;
using Evdebex.Rewards;
using Evdebex.UserData;

public class EventFightMode : FightMode
{
    bool isFirstClear;

    public EventFightMode() : base(GameType.EventFightMode)
    {
    }

    /*====================================================================
		Implements
    ====================================================================*/
    #region
    public override bool pausable { get { return true; } }
    public override MatchType matchType { get { return MatchType.AdventureNormal; } }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
    }

    protected override void StartGame()
    {
        //유저 휴식타임을 위해 타입을 서버로부터 가져오기전에 일단 미리 셋팅해 놓음
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.AdventureNormal);

        base.StartGame();

        AiManager.OnGameStart();
    }

    protected override void WriteGameResultEnemyData()
    {
        // Every value here comes from the NPC selected in Npc, so that selection must still be set
        // when the match ends. The two slot values are the gear items from slots 1 and 2.
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<Npc>.instance.selected.outfitGear;
        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<Npc>.instance.selected.stats;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<Npc>.instance.selected.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<Npc>.instance.selected.GetGearItem(2);
        GameManager.enemy.gameResultAttribute.Skills = MonoSingleton<Npc>.instance.selected.skills;
    }

    protected override void RequestGameResult()
    {
        MonoSingleton<EventLeagueManager>.instance.GameResult(delegate(MaldivesResult result,
            List<PlayLog> logList, MatchResult matchResult, List<Evdebex.EventLeague.EventLeagueProgress> clear_progress)
        {
            if (!result.isSuccess)
            {
                // On failure the error popup ends the game through EndGameOnError, and no result
                // is prepared.
                UIPopupShortcut.CreateServerRequestFailed(result, EndGameOnError);
                return;
            }

            // isFirstClear is set when the server returns clear progress for this result.
            isFirstClear = clear_progress != null && clear_progress.Count > 0;
            // Passes 0 in the position where the revenge fight passes its changed leader score.
            MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId, 0, matchResult, isFirstClear);
            MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(logList);
        });
    }
    #endregion

    public override bool DismissMode()
    {
        SequenceManager.Reset();
        return false;
    }

    public override bool CalcPlayerWin()
    {
        var playerWin = false;

        if (MonoSingleton<GameManager>.instance.isKO)
        {
            // downPlayer is the boxer who went down, so the player wins when that boxer is not the
            // player.
            playerWin = !GameManager.IsPlayer(MonoSingleton<GameManager>.instance.downPlayer);
        }
        else
        {
            // A decision or time-out ending is always a loss here.
            playerWin = false;
        }

        return playerWin;
    }
}
