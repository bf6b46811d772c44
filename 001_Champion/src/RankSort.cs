	/// <summary>
	/// Rank sort keys: _LeagueClass is 0 and _Rank is 1.
	/// </summary>
	public enum RankSort {
		_LeagueClass = 0,
		_Rank,
	}
