/// <summary>
/// The player's standing toward a clan as the clan main panel keeps it; no value is named by
/// the code that remains.
/// </summary>
public enum ClanMemberState
{
}
