/*
 * Database result row of an indicator and its finish value; only the indicator ID has a JSON key.
 */
namespace Evdebex.Tutorial
{
	using Evdebex.Database;
    using TelteRex.LitJson;

    [DatabaseResult]
    public class IndicatorList
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "indicator_ID")]
        public int indicator_ID { get; set; }

        [DatabaseColumn(2)]
        public int finish { get; set; }
    }
}
