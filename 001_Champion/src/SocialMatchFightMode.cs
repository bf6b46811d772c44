/*
 * PvP fight for social matches, pausable and reported as the Normal match type. After the base
 * start it notifies the AI manager and starts replay recording. Enemy result data comes from the
 * searched opponent's data. RequestGameResult sends the result to SocialMatchService, where
 * failure shows a server-error popup that ends the game and success prepares the result and fires
 * achievement hooks. Dismissing goes to Menu.
 */
using TelteRex;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SocialMatchFightMode : PvPFightMode
{
    public SocialMatchFightMode() : base(GameType.SocialMatchFightMode) { }

    public override bool pausable
    {
        get { return true; }
    }

    public override MatchType matchType
    {
        get
        {
            return MatchType.Normal;
        }
    }

    protected override void StartGame()
    {
        // Base start runs first; AI start and replay recording follow it.
        base.StartGame();

        AiManager.OnGameStart();
        MonoSingleton<ReplayManager>.instance.OnStartRecord();
    }

	protected override void WriteGameResultEnemyData()
	{
		GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
		GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
		GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
		// Glove gear slots 1 and 2 of the searched opponent.
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
	}

    protected override void RequestGameResult()
    {       
        SocialMatchService.RequestGameResult((result, changedFriendPoint, matchResult, changeWeek) =>
        {
            // On failure the popup's callback ends the game, and no result or achievement calls
            // are made.
            if (!result.isSuccess)
            {                
				UIPopupShortcut.CreateServerRequestFailed(result, EndGameOnError);
                return;
            }

			// Friend point change, match result and week change from the server are passed on to
			// build the result.
			GameManager.instance.PrepareGameResult(ModeId, changedFriendPoint, matchResult, false, changeWeek);
            AchievementManager.OnMatchEnd(MatchType.Normal);
            AchievementManager.OnLoseGuide();
            AchievementManager.OnLootedGold();
            AchievementManager.OnAlways();
        });
    }

    /// <summary>
    /// Games the end UI.
    /// </summary>
    public override bool DismissMode()
    {        
        GameManager.instance.Goto("Menu");
        return true;
    }    
}
