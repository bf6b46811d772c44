namespace Common
{
    /// <summary>Shared constant values; PriceType holds the price type codes of the tables (as RewardTypes spells them).</summary>
    public static class ConstValue
    {
        public static class PriceType
        {
            public const string GOLD = Evdebex.Rewards.RewardTypes.REWARD_GOLD;
            public const string CASH = Evdebex.Rewards.RewardTypes.REWARD_CASH;
        }
    }
}
