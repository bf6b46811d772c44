/// <summary>Names of the glove shop panel and its tabs (the character info tab, 2, hides the player).</summary>
public static class ShopTap
{
    public enum Panel
    {
        GloveShopTabPanel,
    }

    public enum Tap
    {
        GLOVE,
        SPORTS_WEAR,
        CHAR_INFO,
    }
}
