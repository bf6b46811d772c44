/*
 * JSON shape pairing an indicator ID with its state value.
 */
namespace Evdebex.Tutorial
{
	using Evdebex.Database;
    using TelteRex.LitJson;


    public class IndicatorProgress
    {
        [JsonAttrib(Name = "indicator_ID")]
        public int indicator_ID { get; set; }

        [JsonAttrib(Name = "indicator_state")]
        public eiNDICATORState State { get; set; }
    }
}
