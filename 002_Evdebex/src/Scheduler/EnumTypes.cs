namespace Evdebex.Scheduler
{
    public enum eScheduleType
    {
        /// <summary>
        /// None 0, ClanDonation 1, ClanSeason 2.
        /// </summary>
        None,                       // 미지정 스케줄
        ClanDonation,               // 클랜기부스케줄
        ClanSeason,                 // 클랜시즌스케줄
        // The names the clan screens read the table's two schedules by: the daily donation box (Open), the donation
        // collection (ClanCollect) and the season (SL_CLAN); GameCustomTable builds only these two.
        Open = ClanDonation,
        ClanCollect = ClanDonation,
        SL_CLAN = ClanSeason,
    }

    public enum eScheduleState
    {
        None,                       // 미지정 상태

        /// <summary>
        /// These values are shared by both schedule types: ClanDonation and ClanSeason1 are both 1,
        /// so a state only has meaning together with its eScheduleType.
        /// </summary>
        ClanDonation = 1,           // 클랜 기부 스케줄 - 기부 기간 상태
        ClanDonationReward = 2,     // 클랜 기부 스케줄 - 기부 보상 수령 기간 상태

        Other = ClanDonation,

        ClanSeason1 = 1,             // 클랜 시즌 스케줄 1번 상태 - 관심도 7.1 부터 7.7 종료
        ClanSeason2 = 2,             // 클랜 시즌 스케줄 2번 상태 - 관심도 7.7 부터 7.16 (실질적 한주)
        ClanSeason3 = 3,             // 클랜 시즌 스케줄 3번 상태 - 6.30 부터 7.1 (실질적 휴식주)
        Open = 4,
    }
}
