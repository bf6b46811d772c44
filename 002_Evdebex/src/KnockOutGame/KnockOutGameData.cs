using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Rewards;

namespace Evdebex.KnockOutGame
{
	/// <summary>One opponent step of the knock-out game: its stadium and its reward packages.</summary>
	public class KnockOutGameData
	{
		[XmlAttribute("OpIdx")] public int OpIdx;
		[XmlAttribute("KnockOutStadium")] public string KnockOutStadium;
		/// <summary>Package given on reaching this step (0: none).</summary>
		[XmlAttribute("IntervalRewardPackageID")] public int IntervalRewardPackageID;
		[XmlAttribute("WinRewardPackageID")] public int WinRewardPackageID;

		/// <summary>The items of the win package, from the reward table.</summary>
		[XmlIgnore] public List<RewardItem> winRewards { get { return RewardTable.Instance.GetPackageItem(WinRewardPackageID); } }
	}
}
