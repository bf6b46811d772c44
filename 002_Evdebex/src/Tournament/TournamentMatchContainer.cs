/*
 * Root of the TournamentMatchTable XML document, marked for use by both client and server; each
 * Data element inside the TournamentMatch array becomes a TournamentMatchData.
 */
namespace Evdebex.Tournament
{
    using Evdebex.Xml;
	using System.Collections.Generic;
    using System.Xml.Serialization;


    [XmlRoot("TournamentMatchTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class TournamentMatchContainer
    {
        [XmlArray("TournamentMatch")]
        [XmlArrayItem("Data", typeof(TournamentMatchData))]
        public List<TournamentMatchData> items { get; set; }
    }
}
