/// <summary>Which friend list a social screen or row shows.</summary>
public enum eFriendType
{
    Friend,
    Relation,
    Facebook,
    Recommend,
}
