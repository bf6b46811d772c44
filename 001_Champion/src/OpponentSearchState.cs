using System;

[Serializable]
public enum OpponentSearchState {
	/// <summary>
	/// Invalid is 0, so it is the default for unset or deserialized-empty values.
	/// </summary>
	Invalid			= 0,
	PlayerStateInit	= 1,	// 플레이어의 상태 초기화.
	SearchStart		= 2,	// 탐색 시작.
	SearchEnd		= 3,	// 탐색 종료.
	SearchFailed	= 4,	// 탐색 실패.
	Revenge			= 5,	// 보복전 지정 시킴.
}
