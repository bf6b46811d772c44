/*
 * Extends ITournament with a match index, mapped to the JSON key MatchIdx.
 */
namespace Evdebex.Tournament
{
    using TelteRex.LitJson;

    public interface ITournamentMatch : ITournament
    {
        [JsonAttrib(Name="MatchIdx")]
        int MatchIdx { get; set; }
    }
}
