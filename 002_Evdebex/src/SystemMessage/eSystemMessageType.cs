namespace Evdebex.SystemMessage
{
    public enum eSystemMessageType
    {
        /// <summary>
        /// NONE is zero and is the default message type.
        /// </summary>
        NONE,
        TIMEBOX_GET_ITEM,
        VICTORYPACKAGE_GET_ITEM,
        ROTATIONSHOP_GET_ITEM,
        BOXSHOP_GET_ITEM,
        CRMSHOP_GET_ITEM,
        LEAHUEREWARD_GET_ITEM,
        GRADEUP_GET_ITEM,
        SPONSOR_GET_ITEM,
        SPONSORUPGRADE_GET_ITEM,
        CLAN_DAILY_REWARD,
        CLAN_HAPPYREWARD,
        GEAROPTION_CHANGE,
        RANKER_BOXREWARD,
        /// <summary>
        /// Added at the end so earlier members keep their numeric values.
        /// </summary>
        GEAROPTION_CHANGE_MEGAPUNCH
    }
}
