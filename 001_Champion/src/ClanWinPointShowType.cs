/// <summary>Whose win points a clan war stage shows animated: no one, the player only, or everyone.</summary>
public enum ClanWinPointShowType
{
    NONE,
    ME,
    ALL,
}
