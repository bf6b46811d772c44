/// <summary>Sponsor brands, in the order of Evdebex.GameItem.GearBrandType (None is -1).</summary>
public enum VipType
{
    None = -1,
    Mega,
    Jabber,
    Hooker,
    Upper,
}
