/*
 * Turns parsed steal rows into a lookup by level and answers the three gold limits for a level.
 * Build fills the inherited items map from the container, Release empties it, and each getter
 * reads one field of the row for a level.
 */
using Evdebex.Xml;

namespace Evdebex.Steal
{
	/// <summary>
	/// Steal limits by level. A level with no row allows 0.
	/// </summary>
	public class StealTable : BaseTable<int, StealData, StealContainer, StealTable>
	{
		protected override bool Build(ref string message, StealContainer container, bool checkValidity)
		{
			foreach (StealData data in container.items)
			{
				if (items.ContainsKey(data.Level))
				{
					// The first repeated level ends the build with false; rows added before it
					// stay in items.
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: level:{0} is Duplicate!]\n", data.Level);
					return false;
				}
				items.Add(data.Level, data);
			}

			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release()
		{
			items.Clear();
		}

		public int GetStealableGoldPC(int level)
		{
			StealData data = Get(level);
			return data == null ? 0 : data.StealableGoldPC;
		}

		public int GetStealableGoldNPC(int level)
		{
			StealData data = Get(level);
			return data == null ? 0 : data.StealableGoldNPC;
		}

		public int GetStealableGoldMIN(int level)
		{
			StealData data = Get(level);
			return data == null ? 0 : data.StealableGoldMIN;
		}
	}
}
