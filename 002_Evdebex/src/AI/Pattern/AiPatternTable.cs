/*
 * Groups AI pattern steps into one list per pattern ID and sorts each list by step index.
 */
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.AI.Pattern
{
	public class AiPatternTable : BaseTable<int, List<AiPatternData>, AiPatternContainer, AiPatternTable>
	{
		//------------------------------------------------------------------------------
		public static int SortByIndex(AiPatternData a, AiPatternData b)
		{
			return a.index.CompareTo(b.index);
		}

		//------------------------------------------------------------
		protected override bool Build(ref string message, AiPatternContainer container, bool checkValidity)
		{
			// append items
			int dataCount = container.items.Count;
			for (int i = 0; i < dataCount; ++i)
			{
				AiPatternData info = container.items[i];

				List<AiPatternData> list = null;
				// A new ID gets an empty list first, so each row is appended to its pattern's
				// list.
				if (false == items.TryGetValue(info.ID, out list))
				{
					list = new List<AiPatternData>();
					items.Add(info.ID, list);
				}

				list.Add(info);
			}

			Dictionary<int, List<AiPatternData>>.Enumerator e = items.GetEnumerator();
			while (e.MoveNext())
			{
				// List.Sort is not stable, so steps with equal index may end up in any order.
				e.Current.Value.Sort(SortByIndex);
			}

			return true;
		}
		//------------------------------------------------------------
		public override void Release()
		{
			// Dropping the lists leaves Get with no patterns until the next Build.
			items.Clear();
		}
	}
}
