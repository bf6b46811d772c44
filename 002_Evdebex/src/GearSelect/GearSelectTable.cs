using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Xml;

namespace Evdebex.GearSelect
{
	/// <summary>Glove-select items by item id; the gloves of a group come from GearSelectGroupTable.</summary>
	public class GearSelectTable : BaseTable<int, GearSelectData, GearSelectContainer, GearSelectTable>
	{
		protected override bool Build(ref string message, GearSelectContainer container, bool checkValidity)
		{
			foreach (GearSelectData data in container.items ?? new List<GearSelectData>())
			{
				if (items.ContainsKey(data.ItemID))
				{
					message += string.Format("Build Failed : {0}\n  [Cause: id:{1} is Duplicate!]\n", XmlFileName, data.ItemID);
					return false;
				}
				items.Add(data.ItemID, data);
			}
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release() { items.Clear(); }

		public GearSelectData GetGearSelectData(int itemId) { return Get(itemId); }

		/// <summary>The glove ids of the group; empty when the group is unknown.</summary>
		public List<int> GetItemsByGroupID(int groupId)
		{
			GearSelectGroupData group = GearSelectGroupTable.Instance.Get(groupId);
			return group == null ? new List<int>() : new List<int>(group.GearsIDList);
		}
	}
}
