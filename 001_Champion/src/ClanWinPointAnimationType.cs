/// <summary>Clan win point animations; the value indexes ClanWinPointItem's animation items.</summary>
public enum ClanWinPointAnimationType
{
    PING_PONG,
    DROP_DOWN,
}
