/*
 * Holds one action as a type plus an integer value, serialized under the ACTION_TYPE and
 * ACTION_VALUE JSON names; the one-argument constructor sets the value to zero.
 */
using Evdebex.Common;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.UserData;

namespace Evdebex.MatchRound
{
    public class ActionData
    {
        [JsonAttrib(Name="ACTION_TYPE")] public ActionType type;
        [JsonAttrib(Name="ACTION_VALUE")] public int ActionValue;

        public ActionData()
        {
        }
        public ActionData(ActionType type)
        {
            this.type = type;
            this.ActionValue = 0;
        }
        public ActionData(ActionType type, int value)
        {
            this.type = type;
            this.ActionValue = value;
        }
    }
}
