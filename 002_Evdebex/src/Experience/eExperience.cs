namespace Evdebex.Experience
{
    /// <summary>
    /// 경험치 타입
    /// </summary>
    public enum eExperience : short
    {
        /// <summary>
        /// Values are explicit and start at 1 so stored codes stay stable if members are reordered;
        /// there is no zero member.
        /// </summary>
        GEAR_COMBINE = 1, // 보급
        GEAR_LEVELUP = 2, // 강화
        PURCHASE_GEARS = 3, // 장비 구매
        PURCHASE_COSTUMES = 4, // 코스튬 구매
        GEAR = 5,
    }
}
