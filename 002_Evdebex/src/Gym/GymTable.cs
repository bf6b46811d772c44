using System.Collections.Generic;
using System.Linq;
using Evdebex.Stat;
using Evdebex.Xml;

namespace Evdebex.Gym
{
	/// <summary>
	/// The gym: training characters by CharacterID (the items), goods levels by goods id then level,
	/// training slots, the exp each stat level needs, training costs and goods synergy.
	/// </summary>
	public class GymTable : BaseTable<int, TrainingCharcterData, GymContainer, GymTable>
	{
		public Dictionary<int, SortedDictionary<int, TrainingGoodsData>> TrainingGoodsList = new Dictionary<int, SortedDictionary<int, TrainingGoodsData>>();
		public SortedDictionary<int, SportsGoodsSlotData> SportsGoodsSlot = new SortedDictionary<int, SportsGoodsSlotData>();
		/// <summary>Exp needed to leave a level; a level not in the table throws on read.</summary>
		public Dictionary<int, int> TrainingStatsLevelExp = new Dictionary<int, int>();
		SortedDictionary<int, int> trainingCost = new SortedDictionary<int, int>();
		List<GymContainer.SynergyRow> synergy = new List<GymContainer.SynergyRow>();

		protected override bool Build(ref string message, GymContainer container, bool checkValidity)
		{
			foreach (TrainingCharcterData c in container.characters ?? new List<TrainingCharcterData>())
				items[c.CharacterID] = c;
			foreach (TrainingGoodsData g in container.goods ?? new List<TrainingGoodsData>())
			{
				SortedDictionary<int, TrainingGoodsData> levels;
				if (!TrainingGoodsList.TryGetValue(g.GoodsID, out levels))
					TrainingGoodsList.Add(g.GoodsID, levels = new SortedDictionary<int, TrainingGoodsData>());
				levels[g.GoodsLevel] = g;
			}
			foreach (SportsGoodsSlotData s in container.slots ?? new List<SportsGoodsSlotData>())
				SportsGoodsSlot[s.SlotIdx] = s;
			foreach (GymContainer.Row r in container.levelExp ?? new List<GymContainer.Row>())
				TrainingStatsLevelExp[r.Key] = r.Value;
			foreach (GymContainer.Row r in container.trainingCost ?? new List<GymContainer.Row>())
				trainingCost[r.Key] = r.Value;
			synergy.AddRange(container.synergy ?? new List<GymContainer.SynergyRow>());
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release()
		{
			items.Clear(); TrainingGoodsList.Clear(); SportsGoodsSlot.Clear();
			TrainingStatsLevelExp.Clear(); trainingCost.Clear(); synergy.Clear();
		}

		public TrainingCharcterData GetTrainingCharacterData(int id) { return Get(id); }

		public List<TrainingCharcterData> GetTrainingCharacterData() { return items.Values.ToList(); }

		/// <summary>Null when the goods or that level is not in the table.</summary>
		public TrainingGoodsData GetTrainingGoodsData(int goodsId, int level)
		{
			SortedDictionary<int, TrainingGoodsData> levels;
			TrainingGoodsData data = null;
			if (TrainingGoodsList.TryGetValue(goodsId, out levels)) levels.TryGetValue(level, out data);
			return data;
		}

		/// <summary>The highest level of the goods (0 when unknown).</summary>
		public int GetTrainingGoodsDataMaxCount(int goodsId)
		{
			SortedDictionary<int, TrainingGoodsData> levels;
			return TrainingGoodsList.TryGetValue(goodsId, out levels) && levels.Count > 0 ? levels.Keys.Max() : 0;
		}

		/// <summary>The character's level cap of the stat.</summary>
		public int GetTrainingCharcter(int charId, StatType stat)
		{
			TrainingCharcterData c = Get(charId);
			return c == null ? 0 : c.GetMaxLevel(stat);
		}

		/// <summary>The first goods (by id) that trains the stat; 0 when none does.</summary>
		public int GetGoodsID(StatType stat)
		{
			foreach (KeyValuePair<int, SortedDictionary<int, TrainingGoodsData>> g in TrainingGoodsList.OrderBy(p => p.Key))
				if (g.Value.Values.Any(d => d.GoodsStats.Contains(stat))) return g.Key;
			return 0;
		}

		/// <summary>The stat's cap on the goods that trains it, at that goods level (0 when none).</summary>
		public int GetGoodsStatCapacity(StatType stat, int goodsLevel)
		{
			TrainingGoodsData g = GetTrainingGoodsData(GetGoodsID(stat), goodsLevel);
			int i = g == null ? -1 : g.GoodsStats.IndexOf(stat);
			return i < 0 || i >= g.GoodsStatsCapacity.Count ? 0 : g.GoodsStatsCapacity[i];
		}

		/// <summary>
		/// IS_MAX when the stat stands at the character's cap, OVER_MAX when it stands at the cap of
		/// its goods at goodsLevel (the goods must grade up first), NONE otherwise.
		/// </summary>
		public GymError IsStatMaxLevel(int charId, StatType stat, int statLevel, int goodsLevel)
		{
			if (statLevel >= GetTrainingCharcter(charId, stat)) return GymError.IS_MAX;
			if (statLevel >= GetGoodsStatCapacity(stat, goodsLevel)) return GymError.OVER_MAX;
			return GymError.NONE;
		}

		/// <summary>The level the stat can reach: statLevel held under both caps.</summary>
		public int GetStatMaxLevel(int charId, StatType stat, int statLevel, int goodsLevel)
		{
			return System.Math.Min(statLevel, System.Math.Min(GetTrainingCharcter(charId, stat), GetGoodsStatCapacity(stat, goodsLevel)));
		}

		/// <summary>The cost row for the largest goods count not above count (0 when none).</summary>
		public int GetRequiredGymPointForTraining(int count)
		{
			int point = 0;
			foreach (KeyValuePair<int, int> row in trainingCost) if (row.Key <= count) point = row.Value;
			return point;
		}

		/// <summary>Sum of the bonus percents of the goods for the other goods in the slots.</summary>
		public double GetSynergyPercentage(List<int> slotGoodsIds, int goodsId)
		{
			return synergy.Where(s => s.GoodsID == goodsId && s.WithGoodsID != goodsId && slotGoodsIds.Contains(s.WithGoodsID)).Sum(s => s.Percent);
		}

		/// <summary>
		/// The exp that count trainings of the goods in slotIdx give: its power raised by its
		/// synergy; nothing while broken. The percent of full power is kept in lastPercent by slot.
		/// </summary>
		public double GetExpAfterTrainingByClient(Dictionary<int, int> lastPercent, List<int> slotGoodsIds, int slotIdx, int goodsLevel, int durability, int count)
		{
			if (slotIdx < 0 || slotIdx >= slotGoodsIds.Count) return 0;
			int goodsId = slotGoodsIds[slotIdx];
			TrainingGoodsData g = GetTrainingGoodsData(goodsId, goodsLevel == 0 ? 1 : goodsLevel);
			int percent = durability <= 0 || g == null ? 0 : 100 + (int)GetSynergyPercentage(slotGoodsIds, goodsId);
			lastPercent[slotIdx] = percent;
			return g == null ? 0 : g.TrainingPower * count * percent / 100.0;
		}
	}
}
