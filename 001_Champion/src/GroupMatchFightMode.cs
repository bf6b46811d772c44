/*
 * Fight mode for group matches, built on the PvP fight flow. Starting a game also starts the AI
 * and replay recording. At the end, the result goes through the group match manager. An error goes
 * to the shared error handler, and a week change shows the league popup instead of the results.
 * Otherwise, the star point change and the new total feed the result screen. The enemy's result
 * data is copied from the searched opponent data.
 */
using UnityEngine;
using Evdebex.MatchRound;
using Champion.Network;
using Evdebex.GroupMatch;

public class GroupMatchFightMode : PvPFightMode
{
    public GroupMatchFightMode()
        : base(GameType.GroupMatchFight) {
    }

    public override MatchType matchType {
        get { return MatchType.GROUP_MATCH; }
    }

    protected override void StartGame() {
        base.StartGame();
        AiManager.OnGameStart();
        MonoSingleton<ReplayManager>.instance.OnStartRecord();
    }

    protected override void RequestGameResult() {
        MonoSingleton<GroupMatchManager>.instance.GameResult(
            (result, matchResult, newMatch, starPointNew, starPointDelta, changeWeek) =>
            {
                if (!result.isSuccess) {
                    OnRequestGameResultError(result);
                    return;
                }
                // A week change shows only the popup, so PrepareGameResult is skipped for that
                // result.
                if (changeWeek) {
                    MonoSingleton<DivisionLeagueManager>.instance.ShowWeekChangePopup();
                } else {
                    MonoSingleton<GameManager>.instance.PrepareGameResult(
                        ModeId, starPointDelta, matchResult, false, changeWeek, starPointNew, 1, 1, null, 0, 1);
                }
            });
    }

    protected override void WriteGameResultEnemyData() {
        // Reads searchedData, which the group match select mode filled before switching here, so
        // it must still be set when the result is written.
        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
        GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
    }
}
