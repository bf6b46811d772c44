	/// <summary>
	/// UI shader effects with explicit values; None is 0 and Monochrome is 7.
	/// </summary>
	public enum UIShaderEffectType {
		None = 0,
		Grayscale = 1,
		Overlay = 2,
		Screen = 3,
		Additive = 4,
		Default = 5,
		Gray = 6,
		Monochrome = 7,
	}
