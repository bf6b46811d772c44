/*
 * Pausable promoter match fight on the PvP base that readies the AI and starts replay recording
 * when the game starts. The result is requested from the promoter match service; on success it
 * updates the player's wealth when one is sent, prepares the result with the leader score and
 * rewards, and sends match-end updates to the achievement manager.
 */
using System.Collections.Generic;

using Champion.Game;
using Champion.SceneManagement;
using Evdebex.MatchRound;
using Evdebex.Rewards;
using TelteRex;
using Evdebex.UserData;

public class PromoterMatchFightMode : PvPFightMode
{
	#region Properties

	public override bool pausable { get { return true; } }

	public override MatchType matchType { get { return MatchType.PromoterMatch; } }

	#endregion Properties

	public PromoterMatchFightMode() : base(GameType.PromoterMatchFightMode)
	{
	}

	protected override void StartGame()
	{
		base.StartGame();

		// 시작시 Ai Ready
		AiManager.OnGameStart();

		// Recording begins after the AI has been readied for the game start.
		ReplayManager.instance.OnStartRecord();
	}

	#region Game Result

	protected override void WriteGameResultEnemyData()
	{
		GameManager.enemy.gameResultAttribute.Stat = GameManager.instance.searchedData.stats;
		GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
		GameManager.enemy.gameResultAttribute.equippedGlove = GameManager.instance.searchedData.equipGearItem;
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = GameManager.instance.searchedData.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = GameManager.instance.searchedData.GetGearItem(2);
	}

	protected override void RequestGameResult()
	{
		PromoterMatchService.RequestMatchResult(OnResultMatch);
	}

	/// <summary>
	/// A failed result goes to the base error handling and stops there; the reward list and wealth
	/// default to null when the service leaves them out.
	/// </summary>
	void OnResultMatch(MaldivesResult result, List<GameItemReward> listReward = null, PlayerWealth playerWealth = null)
	{
		if (result.isSuccess == false)
		{
			OnRequestGameResultError(result);
			return;
		}

		// Wealth is replaced only when the reply carries it.
		if (playerWealth != null)
		{
			PCDataManager.instance.InitPlayerWealth(playerWealth);
		}

		// Update 프로모터 지명도
		GameManager.instance.PrepareGameResult(GameType.PromoterMatchFightMode, 0, null, false, false,
			(int)PCDataManager.instance.LeaderScore, 0, 0, listReward);
		AchievementManager.OnMatchEnd(MatchType.PromoterMatch);
		AchievementManager.OnLootedGold();
		AchievementManager.OnRefreshItem();
		AchievementManager.OnAlways();
	}

	#endregion Game Result
}
