/*
 * One tournament match row read from XML attributes, with its title, ring scene names, and the bet
 * cost for the win bet and for each round bet.
 */
namespace Evdebex.Tournament
{
	using Evdebex;
	using Evdebex.Xml;
	using System.Xml.Serialization;

	public class TournamentMatchData
	{
		[XmlAttribute("MatchID")]
		public int MatchID { get; set; }

		[XmlAttribute("TitleString")]
		public string TitleString { get; set; }

		[XmlAttribute("BettingWin")]
		public int BettingWin { get; set; }

		[XmlAttribute("Betting1RWin")]
		public int Betting1RWin { get; set; }

		[XmlAttribute("Betting2RWin")]
		public int Betting2RWin { get; set; }

		[XmlAttribute("Betting3RWin")]
		public int Betting3RWin { get; set; }

		[XmlAttribute("RingBackground")]
		public string RingBackground { get; set; }

		[XmlAttribute("RingScene")]
		public string RingScene { get; set; }

		/// <summary>
		/// Adds the cost of every bit present, so Win together with Round2 costs BettingWin +
		/// Betting2RWin; this differs from the round reward lookup, which returns only the first
		/// matching round.
		/// </summary>
		public int GetBettingCost(BettingFlag type)
		{
			int cost = 0;

			if ((type & BettingFlag.Win) != 0)
			{
				cost += this.BettingWin;
			}
			if ((type & BettingFlag.Round1) != 0)
			{
				cost += this.Betting1RWin;
			}
			if ((type & BettingFlag.Round2) != 0)
			{
				cost += this.Betting2RWin;
			}
			if ((type & BettingFlag.Round3) != 0)
			{
				cost += this.Betting3RWin;
			}
			return cost;
		}
	}
}
