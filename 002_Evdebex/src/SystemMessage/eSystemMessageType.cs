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
        GEAROPTION_CHANGE_MEGAPUNCH,
        CLAN_DAILY_BOX,
        CLAN_HAPPY_BOX,
        LEAGUE_ENDREWARD_BOX,
        Legendary,
        Lucky,
        Mission,
        Nest,
        Normal,
        Piece,
        PieceGrand,
        RANKER_BOX,
        Rare,
        SHOP_CRM,
        SHOP_MILEAGE,
        SHOP_ROTATION,
        SHOP_TIMEBOX,
        SHOP_VICTORYPACK,
        Sale,
        Upgrade,
        VipAchievement,
        VipLevelUP,
        Weekly,
        ChallengeSuccess,
        ChampionShipPop,
        FindGear,
        FindGoldGacha,
        FriendShipPop,
        GachaNpcOrItem,
        SHOP_CHANGE_GEAR_OPTION,
        SQUAD_GEAR_GRADEUP,
        SendChampionTitle,
        VIP_GET_SPONSOR,
        VIP_UPGRADE_SPONSOR,
    }
}
