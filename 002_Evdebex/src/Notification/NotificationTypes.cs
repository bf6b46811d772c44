namespace Evdebex.Notification
{
    public enum NotificationTypes
    {
        /// <summary>
        /// Reminder pushes start at 1000, apart from admin pushes.
        /// </summary>
        ADMIN_PUSH = 0,

        // 리멩크 푸시 추가 19.01.03
        STAMINA_MAX = 1000,
        COACH_LEVELUP_ALARM,      // 코치 레벨업 다음 주차!
        STAT_TRAINING_ALARM,    // 능력치 강화 훈련 조정 END
        GOLD_PROTECT_END,         // 보호모드활성시간종료
        RENT_GLOVE,               //장비대여메일 수령
        SEND_STAMINA,             //스테미나 선물수신
        SEND_IAP_GIFT,            //구매한거 선물수신
        GOLD_STEAL,               //2021-03-17 미탈취했을때 알림
        SKILL_UPGRADE_ALARM,       //2021-08-24 스킬 강화 끝났을때 알림

        //2021-10-12 알바 오픈시 알림.
        ALBA_ENABLE,

        //2022-10-25 클랜전 시작 푸쉬
        CLAN_WAR_START_ALARM,

        //2022-10-31 타임박스 비우기 가능할 때 알람
        TIMEBOX_OPEN,

        //2023-11-23 프렌즈 S코인이랑 SOCAP 부활
        FRIEND_SCOIN,
        PUSH,
        ALL,
        SKILL_TRAINING_OVER,
        SUPER_PROTECT_TERMINATE,
        BOX_OPEN_AVAILABLE,
        CHAMPIONLEAGUE_SHIELD,
        CHAMPION_SPECIALBOX,
        DEFENCE_RESULT,
        SKILL_TRAINING_0_MINUTE,
        SKILL_TRAINING_5_MINUTE,
        SKILL_TRAIN_DONE,
	}
}
