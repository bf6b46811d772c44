	/// <summary>
	/// The parts material type.
	/// </summary>
	public enum PartsMaterialType
	{
		/// <summary>
		/// The invalid.
		/// </summary>
		Invalid = 0,

		/// <summary>
		/// The skin.
		/// </summary>
		Skin = 1,

		/// <summary>
		/// The variation.
		/// </summary>
		Variation = 2,

		/// <summary>
		/// The skin with variation.
		/// </summary>
		SkinWithVariation = 3,
	}
