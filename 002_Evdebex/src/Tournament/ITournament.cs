/*
 * Interface with one read-write game index, mapped by JsonAttrib to the JSON key GameIdx.
 */
namespace Evdebex.Tournament
{
    using TelteRex.LitJson;

    public interface ITournament
    {
        [JsonAttrib(Name="GameIdx")]
        int GameIdx { get; set; }
    }
}
