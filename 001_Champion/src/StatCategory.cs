	/// <summary>
	/// 기준 별 스테이터스 효과치 결정하기
	/// </summary>
	public enum StatCategory
	{
		/// <summary>
		/// 스테이터스의 전체 합
		/// </summary>
		Total = 0,

		/// <summary>
		/// 잽 속성 공격력
		/// </summary>
		Jab,		//잽

		/// <summary>
		/// 훅 속성 공격력
		/// </summary>
		Hook,		//훅

		/// <summary>
		/// 어퍼 컷 속성 공격력
		/// </summary>
		Uppercut,	//어퍼컷

		/// <summary>
		/// 방어력
		/// </summary>
		Defense,	//방어력

		/// <summary>
		/// 잽 속성 피격 체감력
		/// </summary>
		JabResist,			//잽저항력

		/// <summary>
		/// 훅 속성 피격 체감력
		/// </summary>
		HookResist,			//훅저항력

		/// <summary>
		/// 어퍼컷 속성 피격 체감력
		/// </summary>
		UppercutResist		//어퍼컷저항력
	}
