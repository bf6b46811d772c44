	/// <summary>
	/// 수치까지 구해서 주는 기준값.
	/// </summary>
	public enum RollupEnum {
		/// <summary>
		/// HP is 0, DP 1 and RAGE 2; the order fixes these numbers.
		/// </summary>
		HP,
		DP,
		RAGE,
	}
