/*
 * Player side identifiers; Invalid is 0, and the rest follow declared order.
 */
namespace Evdebex.Tournament
{
    public enum PlayerType
    {
        Invalid,
        Player1,
        Player2,
        Lefter,
        Righter,
        Left,
        PLAYER_1,
        PLAYER_2,
        None,
        PlayerA,
        Right,
    }
}
