/*
 * Photo match fight mode built on FightMode: pausable, with the photo match stage as background
 * and infinite game time from StartGame until the game ends or the mode is left. Auto mode is
 * always allowed and follows the global setting. Both fighters get online AIs chosen from the
 * player's leader score, the enemy's lowered by a handicap. The result request does not read the
 * service reply and prepares the result with fixed arguments.
 */
using Champion.SceneManagement;
using Champion;
using Champion.Game;
using Evdebex.MatchRound;
using TelteRex;

public class PhotoMatchFightMode : FightMode
{
	#region Properties

	public override bool pausable { get { return true; } }

	public override MatchType matchType { get { return MatchType.PhotoMatch; } }

	#endregion Properties

	public PhotoMatchFightMode() : base(GameType.PhotoMatchFightMode)
	{
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		PhotoMatchManager.instance.InitCharacters();
	}

	public override string GetBackgroundName(GameSceneData scene)
	{
		return Constants.instance.GetStageConstant(eStageType.PhotoMatch).name;
	}

	protected override void StartGame()
	{
		base.StartGame();

		GameTime.isInfiniteTime = true;

		// 시작시 Ai Ready
		AiManager.OnGameStart();
	}

	protected override void OnEndGame()
	{
		base.OnEndGame();

		// Cleared on game end and again on leave, so the flag does not carry into later modes
		// whichever path ends the match.
		GameTime.isInfiniteTime = false;
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();

		GameTime.isInfiniteTime = false;
	}

	#region Ai Setting

	protected override void ApplyAi()
	{
		base.ApplyAi();

		AiManager aiManager = AiManager.instance;

		Character player = GameManager.player;
		bool isAutoMode = false;

		// 자동전투 가능시
		if (CanAutoMode())
		{
			// Gives the player's AI the recorded play log before the auto mode check.
			aiManager.SetPlayLog(player, PlayLogManager.instance.LogList);
			isAutoMode = CheckAutoMode();
		}

		// Ai변경
		aiManager.SelectAi(GameManager.player, aiManager.GetOnlineAi((int)PCDataManager.instance.LeaderScore));
		// Example: with a leader score of 1200 and a handicap of 200, the player gets the AI for
		// 1200 and the enemy the AI for 1000.
		aiManager.SelectAi(GameManager.enemy, aiManager.GetOnlineAi((int)PCDataManager.instance.LeaderScore - Constants.instance.PhotoMatchAiHandicapValue));

		// enemy ai는 항시 켬
		aiManager.EnableAgent(GameManager.enemy);

		// 자동모드인 경우
		if (isAutoMode == true)
		{
			aiManager.EnableAgent(player);
		}
		// 자동이 아닐시
		else
		{
			aiManager.DisableAgent(player);
		}
	}

	#endregion Ai Setting

	#region Game Result

	protected override void RequestGameResult()
	{
		PhotoMatchService.GameResult(req_result =>
		{
			// The reply passed to the callback is not read; the result is prepared for this mode's
			// id with fixed values.
			MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId, 0, null, false, false, 1, 1, 1, null, 0, 1);
		});
	}

	/// <summary>
	/// Copies the searched opponent's stats, equipped gear and gear slots 1 and 2, plus the enemy's
	/// skills, into the enemy result data.
	/// </summary>
	protected override void WriteGameResultEnemyData()
	{
		GameManager.enemy.gameResultAttribute.Stat = GameManager.instance.searchedData.stats;
		GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
		GameManager.enemy.gameResultAttribute.equippedGlove = GameManager.instance.searchedData.equipGearItem;
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = GameManager.instance.searchedData.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = GameManager.instance.searchedData.GetGearItem(2);
	}

	#endregion Game Result

	#region Auto Mode

	public override bool CanAutoMode()
	{
		return true;
	}

	protected override bool CheckAutoMode()
	{
		return GameManager.useAutoMode;
	}

	#endregion Auto Mode
}
