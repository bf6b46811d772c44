using Evdebex.Clan;

/// <summary>
/// A clan season reward row with the rank range it covers (rankMin to rankMax; isOnce when that is a
/// single rank) and its place in the list.
/// </summary>
public class AddRankSeasonCycleRewardData : SeasonCycleRewardData
{
    public bool isOnce;
    public int rankMin;
    public int rankMax;
    public int index;
}
