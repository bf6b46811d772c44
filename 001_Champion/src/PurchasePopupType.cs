	/// <summary>
	/// Purchase popup kinds with explicit values 0 to 3, with Invalid as zero.
	/// </summary>
	public enum PurchasePopupType {
		Invalid = 0,
		SkillSlot = 1,
		SkillPreset = 2,
		GoodsSlot = 3
	}
