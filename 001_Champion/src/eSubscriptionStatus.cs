/// <summary>State of the player's in-app subscription as the server sends it (SUBSCRIPTION_STATUS); NONE is no subscription.</summary>
public enum eSubscriptionStatus
{
    NONE = 0,
}
