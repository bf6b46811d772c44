/*
 * Tournament match states; Unknown is 0, the default, and the rest follow declared order.
 */
namespace Evdebex.Tournament
{
    public enum TournamentMatchState
    {
        Unknown,
        Betting,
        Betted,
        Replay,
        OffReplay,
        Playing,
        Claim,
        Next
    }
}
