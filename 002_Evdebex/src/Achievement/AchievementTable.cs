/*
 * Loads achievement rows and collection rows into id-keyed maps, then answers lookups by id and by
 * trophy tab. Build clears both maps first, so a reload replaces the old data rather than adding
 * to it.
 */
using Evdebex.Xml;

namespace Evdebex.Achievement
{
	/// <summary>
	/// Achievements by id.
	/// </summary>
	public class AchievementTable : BaseTable<int, AchievementData, AchievementContainer, AchievementTable>
	{
		protected override bool Build(ref string message, AchievementContainer container, bool checkValidity)
		{
			items.Clear();
			foreach (AchievementData data in container.items)
			{
				// A duplicate fails the build only when checkValidity is set; otherwise a later
				// row with the same AchievementID overwrites the earlier one.
				if (checkValidity && items.ContainsKey(data.AchievementID))
				{
					message += string.Format("Build Failed : {0}, duplicate AchievementID {1}\n", XmlFileName, data.AchievementID);
					return false;
				}
				items[data.AchievementID] = data;
			}
			collects.Clear();
			// Collections are optional; a repeated AchievementID keeps the last row, with no
			// duplicate check.
			if (container.collects != null)
				foreach (AchievementCollectData collect in container.collects)
					collects[collect.AchievementID] = collect;
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		readonly System.Collections.Generic.Dictionary<int, AchievementCollectData> collects = new System.Collections.Generic.Dictionary<int, AchievementCollectData>();

		/// <summary>The collection an achievement counts, or null.</summary>
		public AchievementCollectData GetItemCollection(int achievementId)
		{
			AchievementCollectData data;
			return collects.TryGetValue(achievementId, out data) ? data : null;
		}

		/// <summary>The achievements listed under a tab of the trophy case.</summary>
		public System.Collections.Generic.List<AchievementData> GetTrophyTabAchivList(MissionTab tab)
		{
			System.Collections.Generic.List<AchievementData> list = new System.Collections.Generic.List<AchievementData>();
			// Matches the exact tab value, in the dictionary's enumeration order.
			foreach (AchievementData data in items.Values)
				if (data.Tab == tab)
					list.Add(data);
			return list;
		}

		public override void Release()
		{
			items.Clear();
			// collects is kept apart from the base items, so it has to be cleared here as well.
			collects.Clear();
		}
	}
}
