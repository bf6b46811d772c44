/*
 * Builds ad unit lookups by ID and by name from the ad XML, with optional validation. When
 * checkValidity is set, every unit is checked for IsValid and for repeated IDs and names, and all
 * problems are gathered before the build fails. Otherwise, or once validation passes, units are
 * stored in both tables and the two unlock ids are copied.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.Advertisement
{
	public class AdTable : BaseTable<int, AdUnitData, AdContainer, AdTable>
	{
		/// <summary>
		/// Ignores case, so lookups by name match regardless of capitalisation.
		/// </summary>
		private Dictionary<string, AdUnitData> nameTable = new Dictionary<string, AdUnitData>(StringComparer.OrdinalIgnoreCase);
		public int UnlockTutorialId { get; private set; }
		public int UnlockIndicatorId { get; private set; }

		public override void Release()
		{
			items.Clear();
			nameTable.Clear();
		}

		protected override bool Build(ref string message, AdContainer container, bool checkValidity)
		{
			if (checkValidity)
			{
				string msg = null;

				HashSet<int> ids = new HashSet<int>();
				HashSet<string> names = new HashSet<string>();

				foreach (var data in container.items)
				{
					if (!data.IsValid())
					{
						msg += string.Format(" * Wrong Data: ID = {0}\n", data.ID);
					}

					// A repeated ID is reported once for each extra occurrence; the first
					// occurrence is kept in the set.
					if (ids.Contains(data.ID))
					{
						msg += string.Format(" * Conflict: ID = {0}\n", data.ID);
					}
					else
					{
						ids.Add(data.ID);
					}

					if (names.Contains(data.Name))
					{
						msg += string.Format(" * Conflict: Name = {0}\n", data.Name);
					}
					else
					{
						names.Add(data.Name);
					}
				}

				// Fails only after the whole list has been checked, so the message lists every
				// problem at once.
				if (!string.IsNullOrEmpty(msg))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += msg;
					return false;
				}
			}

			foreach (var data in container.items)
			{
				// Indexers let a repeated ID or name overwrite the earlier unit when validation is
				// off.
				items[data.ID] = data;
				nameTable[data.Name] = data;
			}

			UnlockTutorialId = container.UnlockTutorialId;
			UnlockIndicatorId = container.UnlockIndicatorId;

			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		/// <summary>
		/// Returns null for an unknown name.
		/// </summary>
		public AdUnitData Get(string unitName)
		{
			AdUnitData ret = null;
			nameTable.TryGetValue(unitName, out ret);
			return ret;
		}
	}
}
