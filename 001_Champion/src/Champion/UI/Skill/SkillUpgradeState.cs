namespace Champion.UI.Skill
{
	/// <summary>
	/// Invalid at 0 marks no state; Locked through Max run 1 to 4.
	/// </summary>
	public enum SkillUpgradeState
	{
		Invalid = 0,
		Locked,		// 배울 수 없거나 보유중이지 않을 경우 - 흑백
		Normal,		// 배울 수 있음 - normal/enabled
		Upgrade,	// 배운 스킬 - normal/enabled
		Max,		// 배운 스킬이며 최대치에 도달함 - normal/disabled
	}
}
