/*
 * Single-column result row holding a friend's USER_UID as a string.
 */
namespace Evdebex.Friend
{
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class GameFriendUsn
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "USER_UID")]
        public string UID { get; set; } // 멤버 식별자(UID)
    }
}
