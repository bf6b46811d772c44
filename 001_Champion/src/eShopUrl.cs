/// <summary>In-app item table tabs checked for event items by the shop selection screen.</summary>
public enum eShopUrl
{
    Gold,
    Diamond,
    Consume,
}
