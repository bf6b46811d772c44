/*
 * Loads the AI data XML into a table of AiData keyed by ID, and spreads the same container into
 * many static side tables: fuzzy cases per fuzzy id, per-match module alternatives, freeze and
 * grade data, command delays, named handler strings, evade and cancel chances, smart-cancel
 * values, down recovery and break time. Build fills these in a fixed order and returns false at
 * the first sub-build that reports failure, with the exception text appended to the message, so
 * the tables after it are not rebuilt. Because the side tables are static, every instance and the
 * static getters read the same data. Lookups return null, zero or a fallback on a miss instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Evdebex.Xml;
using Evdebex.AI.Fuzzy;
using Evdebex.AI.Freeze;
using Evdebex.AI.Grade;
using Evdebex.AI.CommandDelay;
using Evdebex.InGame;
using Evdebex.MatchRound;

namespace Evdebex.AI
{
	/// <summary>
	/// Keyed by each AiData's int ID; items and Get come from BaseTable.
	/// </summary>
	public class AiTable : BaseTable<int, AiData, AiDataContainer, AiTable>
	{
		public override string XmlFileName
		{
			get { return "AiDataTable.xml"; }
		}

		/// <summary>
		/// Created anew on every Build and set to null by Release; the static delay getters check
		/// for null before using it.
		/// </summary>
		private static CommandDelayTable commandDelay;
		/// <summary>
		/// Build only adds to this map and to the tables inside it; Release is what empties it.
		/// </summary>
		private static Dictionary<int, AiFuzzyTable> fuzzyTables = new Dictionary<int, AiFuzzyTable>();
		/// <summary>
		/// Module, then match type, then the module to use in its place.
		/// </summary>
		private static Dictionary<AiModuleType, Dictionary<MatchType, AiModuleType>> alternativeModules = new Dictionary<AiModuleType, Dictionary<MatchType, AiModuleType>>();
		/// <summary>
		/// Handler name to its raw string; GetHandlerValue parses it on each read.
		/// </summary>
		private static Dictionary<string, string> handlerTable = new Dictionary<string, string>();
		private static FreezeTable freezeTable = new FreezeTable();
		private static AiGradeTable gradeTable = new AiGradeTable();
		/// <summary>
		/// Evade id, then attack id, then chance.
		/// </summary>
		private static Dictionary<int, Dictionary<string, float>> evadeChances = new Dictionary<int, Dictionary<string, float>>();
		private static Dictionary<int, CancelChanceData> cancelChances = new Dictionary<int, CancelChanceData>();
		private static Dictionary<string, float> smartCancelHandlers = new Dictionary<string, float>();
		private static Dictionary<int, DownRecoveryData> downRecoveryTable = new Dictionary<int, DownRecoveryData>();
		private static Dictionary<int, BreakTimeData> breakTimeTable = new Dictionary<int, BreakTimeData>();

		protected override bool Build(ref string message, AiDataContainer container, bool checkValidity)
		{
			int count = 0;

			#region Items
			count = container.items.Count;
			for (int i = 0; i < count; ++i)
			{
				AiData data = container.items[i];
				// items is a Dictionary, so a repeated ID throws here, and Build does not catch
				// it.
				items.Add(data.ID, data);
			}
			#endregion

			#region Fuzzy

			count = container.fuzzyCases.Count;
			for (int i = 0; i < count; ++i)
			{
				AiFuzzyCase data = container.fuzzyCases[i];

				// Cases whose module is Invalid are not stored in any fuzzy table.
				if (data.Module != AiModuleType.Invalid)
				{
					AiFuzzyTable table = null;

					if (!fuzzyTables.TryGetValue(data.FuzzyId, out table))
					{
						table = new AiFuzzyTable();
						fuzzyTables.Add(data.FuzzyId, table);
					}

					table.Add(data);
				}
			}
			#endregion

			#region Module Alternative

			count = container.alternatives.Count;
			for (int i = 0; i < count; ++i)
			{
				AiAlternativeData data = container.alternatives[i];

				Dictionary<MatchType, AiModuleType> alternative = null;

				alternativeModules.TryGetValue(data.Module, out alternative);
				if (alternative == null)
				{
					alternative = new Dictionary<MatchType, AiModuleType>();
					alternativeModules.Add(data.Module, alternative);
				}

				// The indexer lets a repeated module and match pair keep the last alternative
				// instead of throwing.
				alternative[data.Type] = data.Alternative;
			}
			#endregion

			#region Etc
			// Freeze and grade tables are set before the steps that can fail and report nothing
			// back themselves.
			freezeTable.Set(container.freezeList);
			gradeTable.Set(container);
			#endregion

			#region Command Delay
			commandDelay = new CommandDelayTable();
			// A failed sub-build returns false at once, so the tables built after it keep whatever
			// they held before.
			if (!commandDelay.Build(ref message, container, checkValidity))
			{
				return false;
			}
			#endregion

			#region Handler
			if (!BuildHandlerTable(ref message, container, checkValidity)) return false;
			#endregion

			#region EvadeChance
			if (!BuildEvadeChanceTable(ref message, container, checkValidity)) return false;
			#endregion

			#region CancelChance
			if (!BuildCancelChanceTable(ref message, container, checkValidity)) return false;
			#endregion

			#region SmartCancel
			if (!BuildSmartCancelHandler(ref message, container, checkValidity)) return false;
			#endregion

			#region DownRecoveryTable
			if (!BuildDownRecoveryTable(ref message, container, checkValidity)) return false;
			#endregion

			#region BreakTimeTable
			if (!BuildBreakTimeTable(ref message, container, checkValidity)) return false;
			#endregion
			return true;
		}

		private bool BuildHandlerTable(ref string message, AiDataContainer container, bool checkValidity)
		{
			try
			{
				foreach (AiHandlerData data in container.handlers)
				{
					// The indexer keeps the last value for a repeated name; any exception is
					// appended to message and turns into false.
					handlerTable[data.name] = data.value;
				}
				return true;
			}
			catch (Exception ex)
			{
				message += ex.Message;
				return false;
			}
		}

		private bool BuildEvadeChanceTable(ref string message, AiDataContainer container, bool checkValidity)
		{
			// Cleared on every Build, so only the current container's rows remain.
			evadeChances.Clear();

			foreach (AiEvadeChanceData data in container.evadeChances)
			{
				Dictionary<string, float> item = null;

				if (!evadeChances.TryGetValue(data.ID, out item))
				{
					item = new Dictionary<string, float>();
					evadeChances.Add(data.ID, item);
				}

				// Add throws if one evade id lists the same attack id twice, and this method has
				// no try, so the exception leaves Build.
				item.Add(data.attackID, data.chance);
			}

			return true;

		}

		private bool BuildCancelChanceTable(ref string message, AiDataContainer container, bool checkValidity)
		{
			cancelChances.Clear();
			try
			{
				CancelChanceData[] data = container.cancelChances;
				if (data != null && data.Length > 0)
				{
					// The dictionary is replaced rather than filled; ToDictionary throws on a
					// repeated ID, which is caught and reported as a failed build.
					cancelChances = data.ToDictionary(p => p.ID);
				}
				return true;
			}
			catch (Exception ex)
			{
				message += ex.Message;
				return false;
			}
		}

		private bool BuildSmartCancelHandler(ref string message, AiDataContainer container, bool checkValidity)
		{
			smartCancelHandlers.Clear();
			try
			{
				SmartCancelHander[] data = container.smartCancelHandler;
				if (data != null && data.Length > 0)
				{
					smartCancelHandlers = data.ToDictionary(p => p.key, p => p.value);
				}
				return true;
			}
			catch (Exception ex)
			{
				message += ex.Message;
				return false;
			}
		}

		private bool BuildDownRecoveryTable(ref string message, AiDataContainer container, bool checkValidity)
		{
			try
			{
				DownRecoveryData[] data = container.downRecoveryTable;
				if (data != null && data.Length > 0)
				{
					// Keyed by id; a repeated id makes ToDictionary throw, and the catch turns
					// that into false.
					downRecoveryTable = data.ToDictionary(p => p.id);
				}
				return true;
			}
			catch (Exception ex)
			{
				message += ex.Message;
				return false;
			}
		}

		private bool BuildBreakTimeTable(ref string message, AiDataContainer container, bool checkValidity)
		{
			try
			{
				BreakTimeData[] data = container.breakTimeTable;
				if (data != null && data.Length > 0)
				{
					breakTimeTable = data.ToDictionary(p => p.id);
				}
				return true;
			}
			catch (Exception ex)
			{
				message += ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Empties the shared tables and drops the command-delay table, so GetDelayTimeData returns
		/// null and GetDelayType returns None until the next Build.
		/// </summary>
		public override void Release()
		{
			items.Clear();
			fuzzyTables.Clear();
			freezeTable.Clear();
			alternativeModules.Clear();
			gradeTable.Clear();
			evadeChances.Clear();
			cancelChances.Clear();
			downRecoveryTable.Clear();
			handlerTable.Clear();
			commandDelay = null;
		}

		/// <summary>
		/// Returns null when no fuzzy case was stored under this id.
		/// </summary>
		public AiFuzzyTable GetFuzzyTable(int fuzzyId)
		{
			AiFuzzyTable ret = null;
			if(fuzzyTables != null)
			{
				fuzzyTables.TryGetValue(fuzzyId, out ret);
			}
			
			return ret;
		}

		/// <summary>
		/// Returns null when the evade id has no rows; otherwise the map from attack id to chance.
		/// </summary>
		public Dictionary<string, float> GetEvadeChances(int evadeId)
		{
			Dictionary<string, float> ret = null;
			evadeChances.TryGetValue(evadeId, out ret);
			return ret;
		}

		public CancelChanceData GetCancelChance(int cancelId)
		{
			CancelChanceData ret = null;
			if (cancelChances != null)
			{
				cancelChances.TryGetValue(cancelId, out ret);
			}
			return ret;
		}

		/// <summary>
		/// Falls back to the id in the "DefaultAiId" handler when the requested id is unknown; for
		/// example, a missing id 99 with handler value "1" gives Get(1). Returns null when neither
		/// applies.
		/// </summary>
		public AiData GetAI(int id)
		{
			if (items.ContainsKey(id))
			{
				return Get(id);
			}

			if (HasHandlerValue("DefaultAiId"))
			{
				return Get(GetHandlerValue<int>("DefaultAiId"));
			}

			return null;
		}

		/// <summary>
		/// Returns the replacement only when one is set for this exact match type and is not
		/// Invalid; for example, module A mapped to B for match M gives B for M and A for any other
		/// match.
		/// </summary>
		public AiModuleType GetAlternativeModule(AiModuleType module, MatchType type)
		{
			AiModuleType alternativeId = module;

			Dictionary<MatchType, AiModuleType> alternative = null;
			alternativeModules.TryGetValue(module, out alternative);

			if (alternative != null && alternative.ContainsKey(type))
			{
				alternative.TryGetValue(type, out alternativeId);
			}

			return (alternativeId != AiModuleType.Invalid) ? alternativeId : module;
		}

		public bool HasHandlerValue(string name)
		{
			return handlerTable.ContainsKey(name);
		}

		/// <summary>
		/// Converts the stored string with Convert.ChangeType; a missing, empty or unconvertible
		/// value gives default(T), so "abc" read as int returns 0.
		/// </summary>
		public T GetHandlerValue<T>(string name)
		{
			T ret = default(T);
			try
			{
				string value = null;
				handlerTable.TryGetValue(name, out value);
				if (!string.IsNullOrEmpty(value))
				{
					ret = (T)Convert.ChangeType(value, typeof(T));
				}
			}
			catch (Exception) { }
			return ret;
		}

		/// <summary>
		/// Returns 0 for an unknown handler name.
		/// </summary>
		public float GetSmartCancelHandlerValue(string name)
		{
			float ret = 0f;
			smartCancelHandlers.TryGetValue(name, out ret);
			return ret;
		}

		public AiFreezeData GetFreezeData(string type, Skill.BuffTarget target)
		{
			return freezeTable.Get(type, target);
		}

		public AiGradeData GetGradeData(long trophy)
		{
			return gradeTable.Search(trophy);
		}

		/// <summary>
		/// Static, so it can be called without an instance; returns null before the first Build and
		/// after Release.
		/// </summary>
		public static DelayTimeData[] GetDelayTimeData(MatchType match, int id)
		{
			if (commandDelay != null)
			{
				return commandDelay.GetDelayTimeData(match, id);
			}

			return null;
		}

		public static DelayType GetDelayType(BoxerState state, BoxerCommandType command)
		{
			if (commandDelay != null)
			{
				return commandDelay.GetDelayType(state, command);
			}

			return CommandDelay.DelayType.None;
		}

		public static DownRecoveryData GetDownRecoveryData(int id)
		{
			DownRecoveryData ret = null;
			if(downRecoveryTable != null)
			{
				downRecoveryTable.TryGetValue(id, out ret);
			}
			return ret;
		}

		public static BreakTimeData GetBreakTimeData(int id)
		{
			BreakTimeData ret = null;
			if (breakTimeTable != null)
			{
				breakTimeTable.TryGetValue(id, out ret);
			}
			return ret;
		}
	}

	/// <summary>
	/// One XML row: handler name in "Handler" and its float in "Value", gathered by
	/// BuildSmartCancelHandler into a name lookup.
	/// </summary>
	public class SmartCancelHander
	{
		[XmlAttribute("Handler")]
		public string key;

		[XmlAttribute("Value")]
		public float value;
	}
}
