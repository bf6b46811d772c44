/*
 * Enumerations for super-rich mission kinds and super-rich types, each numbered from zero in
 * declared order.
 */
namespace Evdebex.SuperRich
{
    public enum eSuperRichMissionKind
    {
        WIN_CHOCOBAR_WITHIN,
        WIN_BEDOWN_WITHIN,
        KOWIN_ROUND_WITHIN,
        WIN_USE_MEGA,
        KOWIN_ROUND,
        WIN_HP_RATE,
        KOWIN_ATTACKTYPE,
        WIN_BEATEN_WITHIN,
        WIN_WEAVEING_WITHIN
    }

    public enum eSuperRichType
    {
        HOUSE,
        VEHICLE,
        STAFF,
        /// <summary>
        /// MAX equals 3; SUPERRICH_PARTNER_STAFF and every later member take 4 onward.
        /// </summary>
        MAX,
        SUPERRICH_PARTNER_STAFF,
        LEVELUP_TUNNING,
        PALLETE,
        WheelCount,
    }
}
