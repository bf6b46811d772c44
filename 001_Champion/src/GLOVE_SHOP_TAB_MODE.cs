/// <summary>Tabs of the glove shop panel: the shop list and the owned gloves.</summary>
public enum GLOVE_SHOP_TAB_MODE
{
    GLOVE_LIST,
    GLOVE_INVEN,
}
