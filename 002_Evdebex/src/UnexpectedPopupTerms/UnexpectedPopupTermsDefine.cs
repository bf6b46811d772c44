/*
 * Enumerations for CRM popup buttons, repeat conditions and popup kinds, each numbered from zero
 * in declared order.
 */
namespace Evdebex.UnexpectedPopupTerms
{
    public enum CRMButtonType
    {
        BUY,
        MOVE_PREMIUM_SHOP,
        IN_APP,
        EVENT_MOVE,
    }

    public enum RepeatConditionType
    {
        /// <summary>
        /// ONCE is 0, so an unset RepeatConditionType defaults to ONCE.
        /// </summary>
        ONCE,
        COUNT,
        TIME_MIN
    }

    public enum UnexpectedPopupType
    {
        FIRST_BUY,
        ENTER_COSTUME,
        CHALLENGER_TOTAL_LOSE,
        ARCADE_TOTAL_LOSE,
        STAMINA,
        ENTER_GLOVE,
        BELOW_BY_KRW,
        CSTORE_INFO,
        CLOUVE_SHOP_POPUP,
        CAUTION_INFO,
    }
}
