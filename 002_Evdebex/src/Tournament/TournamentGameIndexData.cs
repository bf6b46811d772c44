/*
 * Shape of a database result row: columns 1 to 3 fill the game index and its start and end dates.
 */
namespace Evdebex.Tournament
{
    using Evdebex.Database;
	using System;


    [DatabaseResult]
    public class TournamentGameIndexData
    {
        [DatabaseColumn(1)]
        public int game_idx { get; set; }

        [DatabaseColumn(2)]
        public DateTime start_date { get; set; }

        [DatabaseColumn(3)]
        public DateTime end_date { get; set; }
    }

}
