
public class ClanFightMode : FightMode
{
	public ClanFightMode() : base(GameType.ClanFightMode)
	{

	}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Sets the clan match type, starts AI and begins replay recording only when the fight actually
	/// starts, not on entering.
	/// </summary>
	protected override void StartGame()
	{
		base.StartGame();

		GameManager.instance.SetMatchType(Evdebex.MatchRound.MatchType.CLAN);

		//replayManager은 싱글게임모드에서만 기록하기 때문에 
		//클랜전은 OnEnter때 필요하지 않고 실제 시작시 기록한다.
		AiManager.OnGameStart();
		ReplayManager.instance.OnStartRecord();

		//UI 정리
		ClanManager.instance.restorePanelName = null;
	}

	//서버로 시즌근성 데이터등을 보내지 않는다.	
	protected override void RequestGameResult()
	{
	}

	/// <summary>
	/// Time running out never dismisses a clan fight.
	/// </summary>
	public override bool DismissMode()
	{
		//클랜전은 시간경과에 의해 나가지지 않는다.
		//예상치못한 문제 노출 방지
		return true;
	}

	protected override void WriteGameResultEnemyData()
	{
		// Enemy result data comes from the searched opponent's stats and gear slots 1 and 2.
		GameManager.enemy.gameResultAttribute.Stat = GameManager.instance.searchedData.stats;
		GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
		GameManager.enemy.gameResultAttribute.equippedGlove = GameManager.instance.searchedData.equipGearItem;
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = GameManager.instance.searchedData.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = GameManager.instance.searchedData.GetGearItem(2);
	}
}
