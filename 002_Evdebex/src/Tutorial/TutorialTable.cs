/*
 * Loads tutorial data from a container into static dictionaries shared by every TutorialTable
 * instance, and serves lookups from them. Build fills the compulsory-step groups, triggers,
 * indicator sets, an order-to-set map and indicator items, stopping at the first duplicate ID. It
 * never clears the dictionaries, so Release must run before a second Build, or else the duplicate
 * checks fail and the compulsory lists gain repeated rows.
 */
namespace Evdebex.Tutorial
{
	using Evdebex;
	using Evdebex.Xml;
	using System.Collections.Generic;
	using System.Linq;

	public class TutorialTable : BaseTable<TutorialID, TutorialData, TutorialContainer, TutorialTable>
	{
		/// <summary>
		/// Several compulsory rows may share a TutorialID; they are grouped in file order under
		/// that ID.
		/// </summary>
		static Dictionary<int, List<CompulsoryTutorialData>> tutorial = new Dictionary<int, List<CompulsoryTutorialData>>();
		static Dictionary<int, TutorialDataTrigger> tutorialtrigger = new Dictionary<int, TutorialDataTrigger>();

		static Dictionary<int, IndicatorSetData> indicatorSetData = new Dictionary<int, IndicatorSetData>();
		static Dictionary<int, IndicatorItemData> indicatorItemData = new Dictionary<int, IndicatorItemData>();
		/// <summary>
		/// Maps an indicator set's Order to its IndicatorSetID, for lookups by position.
		/// </summary>
		static Dictionary<int, int> indicatorIteOrder = new Dictionary<int, int>();

		/// <summary>
		/// Returns false and appends a message at the first duplicate trigger, set or item ID.
		/// Entries added before that point stay in the dictionaries.
		/// </summary>
		protected override bool Build(ref string message, TutorialContainer container, bool checkValidity)
		{
			foreach (var item in container.CompulsoryTutorialList)
			{
				if (tutorial.ContainsKey(item.TutorialID))
				{
					// Repeated TutorialIDs are expected here, so they are appended to the group
					// rather than rejected.
					tutorial[item.TutorialID].Add(item);
				}
				else
				{
					tutorial.Add(item.TutorialID, new List<CompulsoryTutorialData>());
					tutorial[item.TutorialID].Add(item);
				}
			}

            foreach (var item in container.TutorialTriggerList)
			{
				if (tutorialtrigger.ContainsKey(item.TriggerID) == false)
				{
					tutorialtrigger.Add(item.TriggerID, item);
				}
				else
				{
					// The message names the XML file and the repeated ID, and Build stops at once,
					// so later lists are not loaded.
					message += string.Format("Build Failed : {0}\n", this.XmlFileName);
					message += string.Format("  [Cause: itemID:{0} is Duplicate!]\n", item.TriggerID);
					return false;
				}
			}

			foreach (var item in container.IndicatorSetList)
			{
				if (indicatorSetData.ContainsKey(item.IndicatorSetID) == false)
				{
					indicatorSetData.Add(item.IndicatorSetID, item);
					// Only the set ID is checked for duplicates; a repeated Order makes
					// Dictionary.Add throw instead of returning false.
					indicatorIteOrder.Add(item.Order, item.IndicatorSetID);
				}
				else
				{
					message += string.Format("Build Failed : {0}\n", this.XmlFileName);
					message += string.Format("  [Cause: IndicatorSetList itemID:{0} is Duplicate!]\n", item.IndicatorSetID);
					return false;
				}
			}

			foreach (var item in container.IndicatorItemList)
			{
				if (indicatorItemData.ContainsKey(item.IndicatorID) == false)
				{
					indicatorItemData.Add(item.IndicatorID, item);
				}
				else
				{
					message += string.Format("Build Failed : {0}\n", this.XmlFileName);
					message += string.Format("  [Cause: IndicatorItemList itemID:{0} is Duplicate!]\n", item.IndicatorID);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Clears the base table items and every static dictionary, so that Build can run again
		/// from empty.
		/// </summary>
		public override void Release()
		{
			TutorialTable.items.Clear();

			if(tutorial != null || tutorial.Count > 0)
			{
				tutorial.Clear();
			}

			if (tutorialtrigger != null || tutorialtrigger.Count > 0)
			{
				tutorialtrigger.Clear();
			}

			if (indicatorItemData != null || indicatorItemData.Count > 0)
			{
				indicatorItemData.Clear();
			}

			if (indicatorSetData != null || indicatorSetData.Count > 0)
			{
				indicatorSetData.Clear();
			}

			if (indicatorIteOrder != null || indicatorIteOrder.Count > 0)
			{
				indicatorIteOrder.Clear();
			}
		}

		/// <summary>
		/// Returns null for an ID missing from Items instead of throwing.
		/// </summary>
		public TutorialData GetTutorial(TutorialID tutorialId)
		{
			if (TutorialTable.Items.ContainsKey(tutorialId) == false)
			{
				return null;
			}
			return TutorialTable.Items[tutorialId];
		}

		/// <summary>
		/// Returns the whole group of rows for the ID, or null when none exist.
		/// </summary>
		public List<CompulsoryTutorialData> CompulsoryGetTutorial(int tutorialId)
		{
			List<CompulsoryTutorialData> res = null;

			tutorial.TryGetValue(tutorialId, out res);

			return res;
		}

		public TutorialDataTrigger GetTutorialTrigger(int triggerId)
		{
			if (tutorialtrigger.ContainsKey(triggerId) == false)
			{
				return null;
			}
			return tutorialtrigger[triggerId];
		}

		public IndicatorSetData GetIndicatorSetData(int IndicatorSetID)
		{
			IndicatorSetData res = null;

			indicatorSetData.TryGetValue(IndicatorSetID, out res);

			return res;
		}

		/// <summary>
		/// Returns 0 when no set has that order, so callers treat 0 as meaning no indicator set.
		/// </summary>
		public int GetCurrentIndicatorID(int order)
		{
			if (indicatorIteOrder.ContainsKey(order) == true)
				return indicatorIteOrder[order];

			return 0;
		}

		public IndicatorItemData GetIndicatorItemData(int IndicatorID)
		{
			IndicatorItemData res = null;

			indicatorItemData.TryGetValue(IndicatorID, out res);

			return res;
		}

		/// <summary>
		/// Checks only the compulsory groups, not the main tutorial items.
		/// </summary>
		public bool IsExistTutorial(int id)
		{
			return tutorial != null && tutorial.ContainsKey(id);
		}

		public bool IsExistIndicator(int setId)
		{
			return indicatorSetData != null && indicatorSetData.ContainsKey(setId);
		}
	}
}
