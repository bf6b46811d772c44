/// <summary>Tabs of the in-app purchase panel (the glove shop is tab 3).</summary>
public enum IAP_PANEL_TYPE
{
    GOLD,
    DIAMOND,
    CONSUME,
    GLOVE,
}
