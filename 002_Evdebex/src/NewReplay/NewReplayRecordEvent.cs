using TelteRex.LitJson;

namespace Evdebex.NewReplay
{
    /// <summary>
    /// One recorded replay event. Its arguments are stored as strings so they pass through JSON.
    /// </summary>
    public class NewReplayRecordEvent
    {
        [JsonAttrib(Name = "TYPE")]
        public int type { get; private set; }
        [JsonAttrib(Name = "TIME")]
        public float fireTime { get; private set; }
        [JsonAttrib(Name = "ARGS")]
        public string[] args { get; private set; }

        /// <summary>
        /// LitJson needs this parameterless constructor to deserialize.
        /// </summary>
        public NewReplayRecordEvent()
        {

        }
        public NewReplayRecordEvent(int type, float fireTime, params object[] args)
        {
            this.type = type;
            this.fireTime = fireTime;
            // Each argument is turned into text with ToString; a null argument throws
            // NullReferenceException.
            this.args = new string[args.Length];
            for (int i=0; i<args.Length; i++)
            {
                this.args[i] = args[i].ToString();
            }
        }
    }
}
