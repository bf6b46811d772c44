/// <summary>
/// RESULT_CODE of a clan join request (0 when it failed): the request was registered and waits for
/// approval, or it was approved at once and the player is in the clan.
/// </summary>
public enum eJoinClanResult
{
    JOIN_COMPLETE = 1,
    APPROVAL_COMPLETE = 2,
}
