	/// <summary>
	/// Ranking categories numbered 0 to 2, with social league first.
	/// </summary>
	public enum RankingType {
		SOCIAL_LEAGUE = 0,
		DIVISION_LEAGUE,
		LOOTER_LEAGUE,
	}
