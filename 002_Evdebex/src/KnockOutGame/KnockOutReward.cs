using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Rewards;

namespace Evdebex.KnockOutGame
{
	/// <summary>
	/// A season reward tier: ranks RankFrom..RankTo, or (Percent above 0) the ranks within the top
	/// Percent of all ranked players. WinnerRange is the tier's text as shown.
	/// </summary>
	public class KnockOutReward
	{
		[XmlAttribute("RankFrom")] public int RankFrom;
		[XmlAttribute("RankTo")] public int RankTo;
		[XmlAttribute("Percent")] public int Percent;
		[XmlAttribute("WinnerRange")] public string WinnerRange;
		[XmlAttribute("RewardPackageID")] public int RewardPackageID;

		[XmlIgnore] public List<RewardItem> Rewards { get { return RewardTable.Instance.GetPackageItem(RewardPackageID); } }

		public bool Contains(int rank, int totalCount)
		{
			if (rank <= 0) return false;
			if (Percent > 0) return rank * 100L <= (long)Percent * totalCount;
			return rank >= RankFrom && rank <= RankTo;
		}
	}
}
