using Evdebex.Clan;

/// <summary>A copy of a clan member's info with the key the member tabs sort by.</summary>
public class ClanMemberInfoSort : ClanMemberInfo
{
    public int order;
}
