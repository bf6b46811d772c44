	/// <summary>
	/// Sides: Invalid is zero, Left is 1 and Right is 2.
	/// </summary>
	public enum SideType {
		Invalid = 0,
		Left,
		Right,
	}
