/*
 * Holds the tournament state read from JSON, including the list of matches, and looks up a match
 * by its sequence number. The first lookup builds a dictionary from the list, and later lookups
 * reuse it.
 */
namespace Evdebex.Tournament
{
	using Evdebex;
	using Evdebex.Database;
    using TelteRex.LitJson;
    using System;
	using System.Collections.Generic;


    public class TournamentData
    {
        /// <summary>
        /// Built on the first call to Get and never rebuilt, so changes to MatchDataList made after
        /// that call are not seen by Get.
        /// </summary>
        private Dictionary<int, TournamentMatchInfo> matchTable;

        [JsonAttrib(Name = "MatchDataList")]
        public List<TournamentMatchInfo> MatchDataList { get; set; }

        [JsonAttrib(Name = "GameIdx")]
        public int GameIdx { get; set; }

        [JsonAttrib(Name = "match_idx")]
        public int match_idx { get; set; }

        [JsonAttrib(Name = "CurrentGameIdx")]
        public int CurrentGameIdx { get; set; }

        [JsonAttrib(Name = "finalmatch_start_time")]
        public DateTime finalmatch_start_time { get; set; }

        [JsonAttrib(Name = "IsValidreplay")]
        public bool IsValidReplay { get; set; }

        [JsonAttrib(Name = "update_time")]
        public DateTime update_time { get; set; }

        public TournamentMatchInfo Get(int matchSeq)
        {
            if (matchTable == null)
            {
                matchTable = new Dictionary<int, TournamentMatchInfo>();
                if (MatchDataList != null)
                {
                    // Null entries are skipped; when two entries share a MatchSeq, the later one
                    // in the list overwrites the earlier.
                    foreach (TournamentMatchInfo info in MatchDataList)
                    {
                        if (info != null)
                        {
                            matchTable[info.MatchSeq] = info;
                        }
                    }
                }
            }
            TournamentMatchInfo res = null;
            // TryGetValue leaves res null when no match has that sequence, so callers get null for
            // an unknown matchSeq.
            matchTable.TryGetValue(matchSeq, out res);
            return res;
        }
    }
}
