/*
 * Fight mode for league matches, built on the PvP fight flow with pausing allowed. Starting a game
 * also starts the AI and replay recording, and notes whether a reward slot is free. The result
 * goes through the match service. An error goes to the shared handler, and a week change shows
 * only the league popup. Otherwise it logs the box reward on a win, refreshes play logs, stores
 * the looted gold and prepares the result screen. It then resets shop data, runs achievement
 * checks and updates the promoter match status.
 */
using UnityEngine;
using Evdebex.DivisionLeague;
using Evdebex.MatchRound;
using Champion.Game;
using Evdebex.UserData;
using TelteRex;
using Evdebex.Rewards;

public class LeagueFightMode : PvPFightMode
{
    public LeagueFightMode() : base(GameType.LeagueFight) {
    }

    public override bool pausable {
        get { return true; }
    }

    public override MatchType matchType {
        get { return MatchType.LEAGUE; }
    }

    protected override void StartGame() {
        base.StartGame();
        AiManager.OnGameStart();
        MonoSingleton<ReplayManager>.instance.OnStartRecord();

        // Recorded at game start and logged with GAME_GETBOX when the player wins.
        LogManager.instance.IsGetReward = TimeBoxService.IsExistEmptySlot();
    }

    protected override void WriteGameResultEnemyData() {
        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
        GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
    }

    protected override void RequestGameResult() {
        MatchService.GameResult((result, matchResult, leaderScore, lootedGold, curTrophy, tropyDelta, boxIdx, boxCnt, lootableGold, rewards, refreshLogList, changeWeek) =>
        {
            if (!result.isSuccess) {
                OnRequestGameResultError(result);
                return;
            }

            // Returns before the results, logging and achievements, so a week change skips all of
            // them.
            if (changeWeek) {
                MonoSingleton<DivisionLeagueManager>.instance.ShowWeekChangePopup();
                return;
            }

            if ((bool)MonoSingleton<GameManager>.instance.isPlayerWin) {
                LogManager.instance.UserAction(LogBase.ActionName.GAME_GETBOX, LogManager.instance.IsGetReward.ToString());
            }

            MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(refreshLogList);

            // Stores the looted gold on searchedData before PrepareGameResult, which receives the
            // same value.
            MonoSingleton<GameManager>.instance.searchedData.lootedGold = lootedGold;

            MonoSingleton<GameManager>.instance.PrepareGameResult(
                ModeId, tropyDelta, matchResult, false, changeWeek, curTrophy, lootedGold, lootableGold, rewards, 0, boxIdx);

            ShopService.ResetShopProductData();

            AchievementManager.OnMatchEnd(MatchType.LEAGUE);
            AchievementManager.OnLoseGuide();
            AchievementManager.OnLootedGold();
            AchievementManager.OnRefreshItem();
            AchievementManager.OnAlarm();
            AchievementManager.OnAlways();

            GameManagerComponent<PromoterMatchManager>.instance.UpdateStatus(true);
        });
    }
}
