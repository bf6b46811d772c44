using System;


	/// <summary>
	/// 패널 초기화 대기 공판정보 구조체
	/// </summary>
	public struct ReservePanel
	{
		/// <summary>
		/// A default ReservePanel has a null name and callback and both flags false.
		/// </summary>
		public string	_panelName;		// 초기화될 패널 이름
		public Action	_onBringInEnd;	// Bring in 완료시 호출할 함수
		public bool		_useFade;		// FadeOut, In 처리 여부
		public bool		_backUp;		// Back 정보 백업 여부
	}
