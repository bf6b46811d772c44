/// <summary>The player's standing toward a clan as the clan main panel keeps it.</summary>
public enum ClanMemberState
{
}
