/*
 * Bit flags for a tournament bet that combine with OR; bits 0x10 and 0x20 have no member.
 */
namespace Evdebex.Tournament
{
    using System;

    [Flags]
    public enum BettingFlag
    {
        None = 0,
        Win = 1,
        Round1 = 2,
        Round2 = 4,
        Round3 = 8,
        Player1 = 0x40,
        Player2 = 0x80,
        FIRST = 0x100,
        ROUND_1 = 0x200,
        ROUND_2 = 0x400,
        ROUND_3 = 0x800,
        CASH = 0x1000,
        SECOND = 0x2000,
        WIN_1P = 0x4000,
        WIN_2P = 0x8000,
    }
}
