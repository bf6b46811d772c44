/*
 * Table of TournamentMatchData keyed by MatchID that also remembers the match with the highest
 * MatchID, exposed as FinalMatchSeq. Build fills both, Release clears both, and GetTournamentData
 * and GetBettingCost read single matches.
 */
using System;
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.GameItem;
using TelteRex.LitJson;

namespace Evdebex.Tournament
{
    public class TournamentMatchTable : BaseTable<int, TournamentMatchData, TournamentMatchContainer, TournamentMatchTable>
    {
        private TournamentMatchData finalMatch = null;
        /// <summary>
        /// Returns 0 while no match is loaded.
        /// </summary>
        public int FinalMatchSeq { get { return finalMatch == null ? 0 : finalMatch.MatchID; } }

        protected override bool Build(ref string message, TournamentMatchContainer container, bool checkValidity)
        {
            foreach (TournamentMatchData data in container.items)
            {
                // A duplicate MatchID stops the build with false and no message text.
                if (items.ContainsKey(data.MatchID))
                    return false;

                try
                {
                    items.Add(data.MatchID, data);

                    // 매치 번호 큰것을 최대값으로 한다
                    if (finalMatch == null || finalMatch.MatchID < data.MatchID)
                    {
                        finalMatch = data;
                    }
                }
                catch (Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e);
                    return false;
                }
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public TournamentMatchData GetTournamentData(int id)
        {
            TournamentMatchData data = null;
            // Returns null when the id is absent or items does not exist yet.
            if (items != null)
                items.TryGetValue(id, out data);
            return data;
        }

        public override void Release()
        {
            items.Clear();
            // Reset here because Build only raises finalMatch and never clears it first.
            finalMatch = null;
        }

        public int GetBettingCost(int matchId, BettingFlag type)
        {
            // Unknown match ids cost 0; otherwise the match's own GetBettingCost decides.
            var match = Get(matchId);
            if (match == null)
                return 0;
            return match.GetBettingCost(type);
        }
    }
}
