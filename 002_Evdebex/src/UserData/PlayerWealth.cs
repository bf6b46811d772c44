/*
 * Database row with the player's Skill_point and scoin values, mapped to columns 1 and 2.
 */
using TelteRex.LitJson;
using Evdebex.Database;

namespace Evdebex.UserData
{
    [DatabaseResult]
    public class PlayerWealth
    {
        [JsonAttrib(Name = "Skill_point")]
        [DatabaseColumn(1)]
        public int Skill_point;

        [JsonAttrib(Name = "scoin")]
        [DatabaseColumn(2)]
        public int SCoin;
    }
}
