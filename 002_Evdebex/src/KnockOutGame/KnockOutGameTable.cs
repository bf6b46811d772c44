using System.Collections.Generic;
using System.Linq;
using Evdebex.Rewards;
using Evdebex.Xml;

namespace Evdebex.KnockOutGame
{
	/// <summary>The knock-out game's opponent steps by OpIdx and its season reward tiers.</summary>
	public class KnockOutGameTable : BaseTable<int, KnockOutGameData, KnockOutGameContainer, KnockOutGameTable>
	{
		List<KnockOutReward> rewards = new List<KnockOutReward>();

		protected override bool Build(ref string message, KnockOutGameContainer container, bool checkValidity)
		{
			foreach (KnockOutGameData data in container.items ?? new List<KnockOutGameData>())
			{
				if (items.ContainsKey(data.OpIdx))
				{
					message += string.Format("Build Failed : {0}\n  [Cause: OpIdx:{1} is Duplicate!]\n", XmlFileName, data.OpIdx);
					return false;
				}
				items.Add(data.OpIdx, data);
			}
			rewards.AddRange(container.rewards ?? new List<KnockOutReward>());
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release() { items.Clear(); rewards.Clear(); }

		public KnockOutGameData GetKoutData(int opIdx) { return Get(opIdx); }

		/// <summary>The tiers best first: fixed ranks by RankFrom, then percent tiers by Percent.</summary>
		public List<KnockOutReward> GetSortedRewards()
		{
			return rewards.OrderBy(r => r.Percent > 0 ? 1 : 0).ThenBy(r => r.Percent > 0 ? r.Percent : r.RankFrom).ToList();
		}

		/// <summary>The rewards of the first tier holding the rank; null when none does.</summary>
		public List<RewardItem> GetRewardItem(int rank, int totalCount)
		{
			KnockOutReward tier = GetSortedRewards().FirstOrDefault(r => r.Contains(rank, totalCount));
			return tier == null ? null : tier.Rewards;
		}
	}
}
