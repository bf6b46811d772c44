	/// <summary>
	/// 스킬 중첩 우선도
	/// </summary>
	public enum SkillPrioritiesType
	{
		/// <summary>
		/// A smaller value ranks higher, from MegaPunch at 0 to Shock at 6.
		/// </summary>
		MegaPunch = 0,			// 메가펀치(최고우선)
		Groggy = 1,				// 그로기 Down 우선
		IgnorePain = 2,		// 통증 무시
		MotionBuff = 3,		// 움직임 있는 버프
		NoMotionBuff = 4,	// 움직임이 없는 패시브
		Stiff = 5,			// 경직 우선
		Shock = 6,			// 충격 우선 (최저 우선)
	}
