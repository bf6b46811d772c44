/*
 * Runs the ranker-match PvP fight. At game start the AI manager is told and replay recording
 * begins. The enemy's stats, skills and the gear in slots 1 and 2 are copied from
 * GameManager.searchedData into its result record. At the end the result is requested from
 * RankerMatchService and passed on with the changed leader score to build the result screen;
 * achievements are updated after that.
 */
using Evdebex;
using TelteRex;
using Evdebex.MatchRound;
using Evdebex.DivisionLeague;

using Evdebex.Xml;

public class RankerMatchFightMode : PvPFightMode
{
	public RankerMatchFightMode() : base(GameType.RankerMatchFightMode) { }
	public override bool pausable => true;
	public override MatchType matchType => MatchType.RankerMatch;

	protected override void StartGame()
	{
		base.StartGame();
		AiManager.OnGameStart();
		MonoSingleton<ReplayManager>.instance.OnStartRecord();
	}

	protected override void WriteGameResultEnemyData()
	{
		// Requires searchedData to still hold the opponent found before the fight.
		GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
		GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
		GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
	}
	protected override void RequestGameResult()
	{
		RankerMatchService.RequestGameResult((brinovelResult, matchResult, divisionRanking, divisionRankingItem, changedLeaderScore, changeWeek) =>
		{
			// A failed request goes to the shared error handler and skips both the result screen
			// and the achievement updates.
			if (brinovelResult.isSuccess == false)
			{
				OnRequestGameResultError(brinovelResult);
				return;
			}

			var mgr = MonoSingleton<GameManager>.instance;
			mgr.PrepareGameResult(modeId: ModeId,
						  changedLeaderScore: (int)changedLeaderScore, matchResult: matchResult, false, changeWeek: changeWeek);

			//업적
			AchievementManager.OnMatchEnd(MatchType.RankerMatch);
			AchievementManager.OnRefreshItem();
			AchievementManager.OnAlways();
		});
	}

	public override bool DismissMode()
    {
		MonoSingleton<GameManager>.instance.Goto("Menu");
		return true;
	}
}
