/*
 * Describes one replay event: an integer type taken from the Event constants, the time it fires,
 * and its arguments stored as strings, serialized to JSON under TYPE, TIME and ARGS.
 */
using TelteRex.LitJson;

namespace Evdebex.NewReplay
{
    public class NewReplayRecordEvent
    {
        /// <summary>Event type numbers, the same as the client's NewReplayEventType values.</summary>
        public static class Event
        {
            /// <summary>
            /// Constants are listed alphabetically, not by value, and the values are not
            /// contiguous, so look a number up by its constant rather than by its position.
            /// </summary>
            public const int ENABLE_GROGGY_EFFECT = 12;
            public const int ENTER_GROGGY_STATE_WARNING = 9;
            public const int HIDE_SPONSOR_EFFECT = 54;
            public const int HIT_MOVE = 39;
            public const int LEAVE_GROGGY_STATE_WARNING = 11;
            public const int MEGA_PUNCH_BUFF_END = 56;
            public const int MEGA_PUNCH_BUFF_START = 55;
            public const int MEGA_PUNCH_BUFF_UPDATE_SP = 57;
            public const int MEGA_PUNCH_CREATE_EFFECT = 15;
            public const int MEGA_PUNCH_DESTROY_EFFECT = 16;
            public const int MOVE = 35;
            public const int ON_DOWN_RECOVERY_POINT_CHANGE = 44;
            public const int ON_MEGAPUNCH_HIT_DOWN = 43;
            public const int ON_PLAYER_DOWN_RECOVERY = 46;
            public const int ON_PLAYER_DOWN_RECOVERY_FINISH = 45;
            public const int ON_RAGE_END = 31;
            public const int ON_RAGE_START = 30;
            public const int PAUSE = 22;
            public const int PAUSE_BOXERS = 47;
            public const int PLAY_ANIMATION = 1;
            public const int PLAY_BREAK_TIME_SEQUENCE = 58;
            public const int PLAY_SEQUENCE = 2;
        }

        [JsonAttrib(Name = "TYPE")]
        public int type { get; private set; }
        [JsonAttrib(Name = "TIME")]
        public float fireTime { get; private set; }
        [JsonAttrib(Name = "ARGS")]
        public string[] args { get; private set; }

        /// <summary>
        /// Leaves every property at its default (type 0, time 0, args null) for JSON mapping to
        /// fill.
        /// </summary>
        public NewReplayRecordEvent()
        {

        }
        /// <summary>
        /// Converts each argument with ToString, so numbers follow the current culture. With '.' as
        /// the decimal separator, new NewReplayRecordEvent(Event.MOVE, 1.5f, 3, 0.25f) stores args
        /// {"3","0.25"}. A null element throws NullReferenceException, and passing no extra
        /// arguments gives an empty array.
        /// </summary>
        public NewReplayRecordEvent(int type, float fireTime, params object[] args)
        {
            this.type = type;
            this.fireTime = fireTime;
            this.args = new string[args.Length];
            for (int i=0; i<args.Length; i++)
            {
                this.args[i] = args[i].ToString();
            }
        }
    }
}
