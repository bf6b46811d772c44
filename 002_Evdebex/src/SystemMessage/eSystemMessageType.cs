/*
 * System message kinds, mostly item-grant notices, numbered from NONE = 0 in declared order; the
 * alias members at the end reuse those numbers and add none.
 */
namespace Evdebex.SystemMessage
{
    public enum eSystemMessageType
    {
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
        GEAROPTION_CHANGE_MEGAPUNCH,
        Legendary,
        Lucky,
        Mission,
        Nest,
        Normal,
        Piece,
        PieceGrand,
        Rare,
        SHOP_MILEAGE,
        Sale,
        Upgrade,
        Weekly,
        ChallengeSuccess,
        ChampionShipPop,
        FindGear,
        FindGoldGacha,
        FriendShipPop,
        GachaNpcOrItem,
        SQUAD_GEAR_GRADEUP,
        SendChampionTitle,
        // the first commit's types under the names the message code uses: BuildMessage writes SHOP_*/*_BOX/VIP_*, the row clicks Vip*
        CLAN_DAILY_BOX = CLAN_DAILY_REWARD,
        CLAN_HAPPY_BOX = CLAN_HAPPYREWARD,
        LEAGUE_ENDREWARD_BOX = LEAHUEREWARD_GET_ITEM,
        RANKER_BOX = RANKER_BOXREWARD,
        SHOP_CRM = CRMSHOP_GET_ITEM,
        SHOP_ROTATION = ROTATIONSHOP_GET_ITEM,
        SHOP_TIMEBOX = TIMEBOX_GET_ITEM,
        SHOP_VICTORYPACK = VICTORYPACKAGE_GET_ITEM,
        /// <summary>
        /// VipAchievement and VIP_GET_SPONSOR both equal SPONSOR_GET_ITEM (8), and VipLevelUP and
        /// VIP_UPGRADE_SPONSOR both equal 9. A switch cannot have case labels for both names, and
        /// ToString on 8 may return any of its names.
        /// </summary>
        VipAchievement = SPONSOR_GET_ITEM,
        VipLevelUP = SPONSORUPGRADE_GET_ITEM,
        SHOP_CHANGE_GEAR_OPTION = GEAROPTION_CHANGE,
        VIP_GET_SPONSOR = SPONSOR_GET_ITEM,
        VIP_UPGRADE_SPONSOR = SPONSORUPGRADE_GET_ITEM,
    }
}
