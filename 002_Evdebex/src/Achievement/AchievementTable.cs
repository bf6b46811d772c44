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
				if (checkValidity && items.ContainsKey(data.AchievementID))
				{
					message += string.Format("Build Failed : {0}, duplicate AchievementID {1}\n", XmlFileName, data.AchievementID);
					return false;
				}
				items[data.AchievementID] = data;
			}
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release()
		{
			items.Clear();
		}
	}
}
