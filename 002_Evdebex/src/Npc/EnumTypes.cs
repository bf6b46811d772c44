namespace Evdebex.Npc
{
	/// <summary>
	/// Bot styles follow HookUppercut implicitly, starting at 8.
	/// </summary>
	public enum NpcAiStyle
	{
		Invalid = 0,
		Balance,
		Jab,
		Hook,
		Uppercut,
		JabHook,
		JabUppercut,
		HookUppercut,

		BotBalance,
		BotJab,
		BotHook,
		BotUppercutInfighter,
		BotUppercutHardpuncher,
	}

    public enum NpcMissionType
    {
        /// <summary>
        /// Win is 0 and later missions follow by position up to HealthMaintainWin at 21; append new
        /// missions at the end.
        /// </summary>
        Win = 0,                                       // 목표 승리
        NoneEvade,                               // 사용 금지 : 회피 상황 내에서
        NoneJab,                                   // 사용 금지 : 잽 상황 내에서
        NoneHook,                                 // 사용 금지 : 훅 상황 내에서
        NoneUppercut,                         // 사용 금지 : 어퍼 상황 내에서
        NoneBlock,                               // 사용 금지 :  블록 상황 내에서
        CleanKO,                                   // KO
        PerfectKO,                               // 퍼펙트 KO
        NotBeClinch,                           // Clinch 당하지 않았으면
        NotBeDown,                               // 다운 당하지 않았으면
        AppointRoundWin,                   // 목표 라운드 승리
        AppointGradeWin,                   // 목표 그레이드 이상으로 승리
        NpcTotalStatsIncrease,       // NPC 총 능력치 상승
        NpcGlovesLevel,                     // NPC 장비 레벨 이상
        FirstRound_S_GradeWin,       // 첫째 라운드는 S 그레이드 승리
        JabHit,                                     // 잽 횟수
        HookHit,                                   // 훅 횟수
        UppercutHit,                           // 어퍼컷 횟수
        LastJab,                                   // 마지막 잽으로 KO
        LastHook,                                 // 마지막 훅으로 KO
        LastUppercut,                         // 마지막 어퍼컷으로 KO
        HealthMaintainWin,               // NPC HP 설정% 이상으로 승리
        B,
        F,
        MISSION_HOOK,
        MISSION_JAB,
        MISSION_UPPERCUT,
        MotionCoverTotalCount,
    }
}
