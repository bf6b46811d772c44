using System.Collections.Generic;
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.UserData;
using TelteRex;

/// <summary>
/// An arcade fight against the NPC chosen on the world map; the result goes to the arcade service,
/// which reports whether the NPC was cleared.
/// </summary>
public class ArcadeFightMode : FightMode
{
	public ArcadeFightMode() : base(GameType.ArcadeFightMode) { }

	public override bool pausable { get { return true; } }
	public override MatchType matchType { get { return MatchType.ARCADE; } }

	protected override void StartGame()
	{
		MonoSingleton<GameManager>.instance.SetMatchType(MatchType.ARCADE);
		base.StartGame();
		AiManager.OnGameStart();
	}

	protected override void WriteGameResultEnemyData()
	{
		var npc = MonoSingleton<Npc>.instance.selected;
		GameManager.enemy.gameResultAttribute.equippedGlove = npc.outfitGear;
		GameManager.enemy.gameResultAttribute.Stat = npc.stats;
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = npc.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = npc.GetGearItem(2);
		GameManager.enemy.gameResultAttribute.Skills = npc.skills;
	}

	protected override void RequestGameResult()
	{
		ArcadeService.GameResult((int)Npc.instance.selected.memberIdx,
			delegate (MaldivesResult result, List<PlayLog> logList, MatchResult matchResult, ArcadeClearProgress clearNpc)
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result, EndGameOnError);
					return;
				}
				// A first clear is an NPC the server reports cleared that was not cleared before.
				bool firstClear = clearNpc != null && !PCDataManager.instance.IsClearNpc(clearNpc.NpcID);
				MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId, 0, matchResult, firstClear);
				MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(logList);
				AchievementManager.OnMatchEnd(MatchType.ARCADE);
				AchievementManager.OnAlways();
			});
	}
}
