/*
 * Loads two reward lists from XML: groups keyed by LV_ID, each naming up to three item-group IDs
 * with weights, and item rows tagged with a GROUP_ID. Build indexes groups by ID, buckets items by
 * group, and keeps a sorted static list of group IDs for trophy lookups. Drawing a reward usually
 * takes two steps: PickRewardGroupID chooses a group ID from weighted pairs such as RewardGroups,
 * then GetRewardItem draws one item from that group by RewardRate.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.GameItem;
using System.Xml.Serialization;
using Evdebex.Rewards;

namespace Evdebex.MatchRound
{
	[XmlRoot("MatchRewardTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class MatchRewardContainer
	{
		[XmlArray("RewardGroup")]
		[XmlArrayItem("Data")]
		public List<MatchRewardGroup> RewardGroups { get; set; }

		[XmlArray("RewardItemGroup")]
		[XmlArrayItem("Data")]
		public List<MatchRewardItemGroup> RewardItemGroup { get; set; }
	}

	public class MatchRewardGroup
	{
		[XmlAttribute("LV_ID")]
		public int RewardID { get; set; }

		[XmlAttribute("RewardGuide_Gold")]
		public string Guide_Gold { get; set; }

		[XmlAttribute("RewardGuide_Gloves")]
		public string Guide_Glove { get; set; }

		[XmlAttribute("RewardGuide_Armors")]
		public string Guide_Armor { get; set; }

		[XmlAttribute("GROUP_ID_1")]
		public int RewardGroupID_1 { get; set; }

		[XmlAttribute("GROUP_RATE_1")]
		public int RewardGroupRate_1 { get; set; }

		[XmlAttribute("GROUP_ID_2")]
		public int RewardGroupID_2 { get; set; }

		[XmlAttribute("GROUP_RATE_2")]
		public int RewardGroupRate_2 { get; set; }

		[XmlAttribute("GROUP_ID_3")]
		public int RewardGroupID_3 { get; set; }

		[XmlAttribute("GROUP_RATE_3")]
		public int RewardGroupRate_3 { get; set; }

		[XmlAttribute("Image")]
		public string Image { get; set; }

		private KeyValuePair<int, int>[] _groups;
		/// <summary>
		/// Pairs each group ID with its own weight. Built on first read and then cached, so later
		/// changes to the six ID/rate properties are not reflected.
		/// </summary>
		public KeyValuePair<int, int>[] RewardGroups
		{
			get
			{
				if (this._groups == null)
				{
					this._groups = new KeyValuePair<int, int>[3];
					this._groups[0] = new KeyValuePair<int, int>(this.RewardGroupID_1, this.RewardGroupRate_1);
					this._groups[1] = new KeyValuePair<int, int>(this.RewardGroupID_2, this.RewardGroupRate_2);
					this._groups[2] = new KeyValuePair<int, int>(this.RewardGroupID_3, this.RewardGroupRate_3);
				}
				return this._groups;
			}
		}

		private KeyValuePair<int, int>[] _Rategroups;
		/// <summary>
		/// Pairs each group ID with the running total of weights up to it: rates 50, 30 and 20
		/// become 50, 80 and 100. Cached on first read, like RewardGroups.
		/// </summary>
		public KeyValuePair<int, int>[] RewardRateGroups
		{
			get
			{
				if (this._Rategroups == null)
				{
					this._Rategroups = new KeyValuePair<int, int>[3];
					this._Rategroups[0] = new KeyValuePair<int, int>(this.RewardGroupID_1, this.RewardGroupRate_1);
					this._Rategroups[1] = new KeyValuePair<int, int>(this.RewardGroupID_2, this.RewardGroupRate_1 + this.RewardGroupRate_2);
					this._Rategroups[2] = new KeyValuePair<int, int>(this.RewardGroupID_3, this.RewardGroupRate_1 + this.RewardGroupRate_2 + this.RewardGroupRate_3);
				}
				return this._Rategroups;
			}
		}
	}

	public class MatchRewardItemGroup
	{
		[XmlAttribute("GROUP_ID")]
		public int GroupID { get; set; }

		[XmlAttribute("ITEM_KIND")]
		public string RewardType { get; set; }

		[XmlAttribute("ITEM_ID")]
		public int RewardID { get; set; }

		[XmlAttribute("ITME_VALUE")]
		public int RewardValue { get; set; }

		[XmlAttribute("ITEM_RATE")]
		public int RewardRate { get; set; }

		[XmlAttribute("AlternateItemKind")]
		public string AlternateItemKind { get; set; }

		[XmlAttribute("AlternateID")]
		public int AlternateID { get; set; }

		[XmlAttribute("AlternateValue")]
		public int AlternateValue { get; set; }

		/// <summary>
		/// Not read from XML; Build sets it to the row's position in the whole RewardItemGroup
		/// list.
		/// </summary>
		public int RewardKey { get; set; }

		public RewardItem ToRewardItem()
		{
			return new RewardItem()
			{
				ID = this.RewardID,
				TYPE = this.RewardType,
				VALUE = this.RewardValue,
				REWARD_KEY = this.RewardKey
			};
		}
	}

	public class MatchRewardTable : BaseTable<int, MatchRewardGroup, MatchRewardContainer, MatchRewardTable>
	{
		/// <summary>
		/// Static, so it is shared by every instance and filled across builds; Release clears it.
		/// </summary>
		static List<int> RewardTrophy = new List<int>();

		public Dictionary<int, MatchRewardGroup> RewardGroup { get; private set; }
		public Dictionary<int, List<MatchRewardItemGroup>> RewardItemGroup { get; private set; }

		protected override bool Build(ref string message, MatchRewardContainer container, bool checkValidity)
		{
			RewardGroup = new Dictionary<int, MatchRewardGroup>();
			RewardItemGroup = new Dictionary<int, List<MatchRewardItemGroup>>();

			foreach (var item in container.RewardGroups)
			{
				if (this.RewardGroup.ContainsKey(item.RewardID))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: RewardGroupID : {0} is Duplicate!]\n", item.RewardID);
					return false;
				}

				this.RewardGroup.Add(item.RewardID, item);
				// Group IDs are collected here and sorted ascending below for GetRewardIndex.
				RewardTrophy.Add(item.RewardID);
			}
			RewardTrophy.Sort((o1, o2) => o1.CompareTo(o2));
			// Items are bucketed by GroupID in file order; a group ID with no bucket is simply
			// absent.
			for (int i = 0; i < container.RewardItemGroup.Count; i++)
			{
				var item = container.RewardItemGroup[i];
				item.RewardKey = i;
				if (!this.RewardItemGroup.ContainsKey(item.GroupID))
					this.RewardItemGroup.Add(item.GroupID, new List<MatchRewardItemGroup>());
				this.RewardItemGroup[item.GroupID].Add(item);
			}
			return true;
		}

		public override void Release()
		{
			items.Clear();
			RewardTrophy.Clear();
		}

		/// <summary>
		/// Expects plain weights, not running totals. With draw r, each weight is subtracted in
		/// turn and the first group that brings r to zero or below wins. For weights 50, 30, 20: r
		/// = 50 picks the first, 51 the second, 100 the third. An empty array returns -1.
		/// </summary>
		public int PickRewardGroupID(params KeyValuePair<int, int>[] groups)
		{
			var groupMax = 0;

			foreach (var item in groups)
			{
				groupMax += item.Value;
			}

			int randomValue = GameItemRandomChoice.randomSeed.Next(0, groupMax + 1);
			foreach (var item in groups)
			{
				randomValue -= item.Value;
				if (randomValue <= 0)
					return item.Key;
			}
			return -1;

		}

		/// <summary>
		/// Returns null for an unknown group or when the weighted choice yields nothing; otherwise
		/// one row picked with RewardRate as its probability.
		/// </summary>
		public MatchRewardItemGroup GetRewardItem(int reward_group_id)
		{
			if (!this.RewardItemGroup.ContainsKey(reward_group_id))
				return null;

			List<MatchRewardItemGroup> groups = this.RewardItemGroup[reward_group_id];
			var randomItems = new List<RandomItemData>();
			foreach (MatchRewardItemGroup item in groups)
			{
				randomItems.Add(new RandomItemData()
				{
					Probability = (ulong)item.RewardRate,
					Item = item
				});
			}

			RandomItemData result = GameItemRandomChoice.ChoiceOne(randomItems);
			if (result == null)
				return null;

			return result.Item as MatchRewardItemGroup;
		}

		/// <summary>
		/// Walks the ascending IDs and returns the largest one not above trophy: with 0, 10, 30 and
		/// trophy 25 it returns 10. It returns 0 when the list is empty or the first ID already
		/// exceeds trophy.
		/// </summary>
		public int GetRewardIndex(int trophy)
		{
			int idx = 0;
			foreach (int item in RewardTrophy)
			{
				if (item > trophy)
					return idx;
				
				idx = item;
			}
			return idx;
		}

		/// <summary>
		/// Chooses the item group with the smallest weight in the given reward group, keeping the
		/// first on a tie. That group's list is sorted in place by RewardRate, so the stored order
		/// changes too. Any missing key is caught and gives null.
		/// </summary>
		public List<MatchRewardItemGroup> GetAcquireReward(int id)
		{
			try
			{
				int selectGroup = -1;
				int minPercent = int.MaxValue;
				foreach(var reward in this.RewardGroup[id].RewardGroups)
				{
					if (minPercent > reward.Value)
					{
						minPercent = reward.Value;
						selectGroup = reward.Key;
					}
				}
				var list = this.RewardItemGroup[selectGroup];
				list.Sort((o1, o2) => o1.RewardRate.CompareTo(o2.RewardRate));
				return list;
			}
			catch
			{
				return null;
			}
		}
	}
}
