using UnityEngine;

/// <summary>
/// Values are explicit and sparse: 1, then 100 to 108. No member is 0.
/// </summary>
public enum EventExecuteID
{
    ChangeAttackResult = 1,		// 결과 확률 바꾸기
    DisableAttack = 100,		// 공격 불가
    EnableAttack = 101,			// 공격 오픈
    DisableWeaving = 102,		// 위빙 불가
    EnableWeaving = 103,		// 위빙 오픈
    RoundStart = 104,			// 라운드 시작
    RoundEnd = 105,				// 라운드 종료
    RoundResumeAfterDown = 106,	// 다운 후 라운드 속개
    GameEnd = 107,				// 게임 종료
    GameStart = 108,            // 게임 시작
}
