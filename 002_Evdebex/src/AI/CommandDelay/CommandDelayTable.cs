/*
 * Maps each boxer state and command pair to a delay type, and finds the delay time data for an id
 * under a match type. Build first loads the state-by-command grid, then registers up to two
 * DelayTimeTable objects: one that lists MatchType.ANY becomes the fallback, and any other is
 * registered under each match it lists. GetDelayTimeData picks the table for the match or the
 * fallback, then asks it for the nearest id; Init on each table turns its XML list into per-id
 * arrays indexed by delay type, plus a sorted key list that Find searches.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using Evdebex.InGame;
using Evdebex.MatchRound;
using Evdebex.Common;

namespace Evdebex.AI.CommandDelay
{
	public class CommandDelayTable
	{
		private Dictionary<MatchType, DelayTimeTable> delayTimeTables = new Dictionary<MatchType, DelayTimeTable>();
		/// <summary>
		/// 14 boxer states by 7 commands; cells that no DelayCaseData sets keep the enum's zero
		/// value.
		/// </summary>
		private DelayType[,] delayCases = new DelayType[14, 7];
		private DelayTimeTable defaultTable;

		public bool Build(ref string message, AiDataContainer container, bool checkValidity)
		{
			SetDelayCaseData(container.delayCases);

			AddDelayTimeTable(container.delayTimeTable1);
			AddDelayTimeTable(container.delayTimeTable2);

			return true;
		}

		public DelayTimeData[] GetDelayTimeData(MatchType match, int id)
		{
			DelayTimeTable table = null; 
			if(!delayTimeTables.TryGetValue(match, out table))
			{
				table = this.defaultTable;
			}

			if(table == null)
			{
				return null;
			}

			return table.Find(id);
		}

		public DelayType GetDelayType(BoxerState state, BoxerCommandType command)
		{
			// The enum values are used directly as indexes, so state must be below 14 and command
			// below 7.
			return this.delayCases[(int)state, (int)command];
		}

		private void AddDelayTimeTable(DelayTimeTable newItem)
		{
			if (newItem == null)
			{
				return;
			}

			newItem.Init();

			// A table listing ANY is used only as the fallback and is not registered under its
			// other matches; if both tables list ANY, the second replaces the first.
			if (newItem.matches.Contains(MatchType.ANY))
			{
				this.defaultTable = newItem;
			}
			else
			{
				for (int i = 0; i < newItem.matches.Count; ++i)
				{
					// Add throws if the same match type appears in both tables.
					this.delayTimeTables.Add(newItem.matches[i], newItem);
				}
			}
		}

		private void SetDelayCaseData(DelayCaseData[] data)
		{
			// 98 is 14 times 7, every cell of the grid, so stale cells from an earlier build are
			// reset before the new data is applied.
			int len = 98;
			Array.Clear(this.delayCases, 0, len);

			if (data != null)
			{
				for (int i = 0; i < data.Length; ++i)
				{
					DelayCaseData info = data[i];
					this.delayCases[(int)info.state, (int)info.command] = info.delayType;
				}
			}
		}
	}

	public class DelayCaseData
	{
		[XmlAttribute("State")]
		public BoxerState state;

		[XmlAttribute("Command")]
		public BoxerCommandType command;

		[XmlAttribute("DelayType")]
		public DelayType delayType;
	}

	public class DelayTimeData : FloatRangeData
	{
		[XmlAttribute("ID")]
		public int id;

		[XmlAttribute("DelayType")]
		public DelayType delayType;
	}

	/// <summary>
	/// Read from XML as lists; after Init, lookups use only the private dictionary and sorted keys.
	/// </summary>
	public class DelayTimeTable
	{
		[XmlArray("Matches"), XmlArrayItem("Data", typeof(MatchType))]
		public List<MatchType> matches = null;

		[XmlArray("DelayTimes"), XmlArrayItem("Data", typeof(DelayTimeData))]
		public List<DelayTimeData> delayTimes = null;


		[XmlIgnore]
		private Dictionary<int, DelayTimeData[]> delayTimeTable = null;
		private List<int> keys = null;

		public void Init()
		{
			// Runs once; later calls return at once, so a table shared by several matches is
			// grouped only once.
			if (this.delayTimeTable != null)
			{
				return;
			}

			this.delayTimeTable = new Dictionary<int, DelayTimeData[]>();

			if (this.delayTimes != null)
			{
				for (int i = 0; i < this.delayTimes.Count; ++i)
				{
					DelayTimeData data = this.delayTimes[i];

					DelayTimeData[] temp = null;
					this.delayTimeTable.TryGetValue(data.id, out temp);

					if (temp == null)
					{
						// One slot for each delay type value; types with no row stay null, and a
						// repeated id and type keeps the last row.
						temp = new DelayTimeData[4];
						this.delayTimeTable.Add(data.id, temp);
					}

					temp[(int)data.delayType] = data;
				}

				// The source list is dropped after grouping, so Init cannot rebuild from it.
				this.delayTimes.Clear();
				this.delayTimes = null;
			}

			this.keys = this.delayTimeTable.Keys.ToList();
			this.keys.Sort();
		}

		/// <summary>
		/// Returns the entry for the smallest key at or above id, clamped to the largest key; with
		/// keys 10, 20, 30, id 15 gives 20, id 5 gives 10 and id 35 gives 30. Init must have run
		/// and produced at least one key.
		/// </summary>
		public DelayTimeData[] Find(int id)
		{
			DelayTimeData[] ret = null;

			int index = this.keys.BinarySearch(id);

			if(index < 0)
			{
				index = ~index;
			}

			int targetIndex = Math.Max(0, Math.Min(index, this.keys.Count - 1));
			int findKey = this.keys[targetIndex];

			this.delayTimeTable.TryGetValue(findKey, out ret);

			return ret;
		}
	}
}
