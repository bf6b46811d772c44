/*
 * Defines gear options read from XML, each with per-level values, a type and an optional
 * parameter. It also defines a table that indexes options by option ID and by group. Build puts
 * every accepted option into Items and into groups, keyed by OptionGroupID and then option ID.
 * Build also fills maps from type to name and description text, and lookups go through
 * GetOptionGroup. Init binds a callback to an option, and Apply later calls it with a target and a
 * level index. MakeOptionId and ParseOptionId pack a group and an option ID into one long and
 * unpack it again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Linq;

using Evdebex.Database;
using Evdebex.Xml;
using Evdebex.Gear; 
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
	public class GearOption
	{
		[XmlAttribute("OptionGroup_ID")]
		public int OptionGroupID { get; set; }

		[XmlAttribute("Option_Weight")]
		public int OptionWeight { get; set; }

		[XmlAttribute("Option_Rarity")]
		public int Rarity = 0;

		[XmlAttribute("Option_ID")]
		public int ID { get; set; }

		[XmlAttribute("Name")]
		public string Name { get; set; }

		[XmlAttribute("Option_String_ID")]
		public string StringID { get; set; }

		[XmlAttribute("Option_Kind_Type_ID")]
		public GearOptionGroupType GroupType { get; set; }

		[XmlAttribute("Type_ID")]
		public GearOptionType Type { get; set; }
        
        [XmlAttribute("MaxOptionRarity")]
        public bool IsMaxRarity = false;

        [XmlAttribute("Type_Param")]
		public string Param { get; set; }

		/// <summary>
		/// Param parsed as an integer by ParseParam. It stays null when Param is not a valid int.
		/// </summary>
		[XmlIgnore]
		public int? paramInt;

		/// <summary>
		/// Only the setter does work, because the getter returns an empty string. The setter splits
		/// a comma-separated list and keeps only positive values, in order. For example, "10,0,25"
		/// gives [10, 25], so a zero moves later levels down one index. A non-integer element is
		/// rethrown with the option ID and the raw text.
		/// </summary>
		[XmlAttribute("Value_Lv")]
		public string _optionValues
		{
			get { return ""; }
			set
			{
				try
				{
					OptionValues = new List<int>();
					foreach (var item in value.Split(','))
					{
						var v = int.Parse(item);
						if (v > 0)
						{
							OptionValues.Add(v);
						}						
					}
				}
				catch (Exception e)
				{
					var sb = new StringBuilder();
					sb.AppendLine("[GearOption] Parsing Error: OptionValues");
					sb.AppendFormat(" * ID: {0}\n", ID);
					sb.AppendFormat(" * Value: {0}\n", value);
					throw new Exception(sb.ToString(), e);
				}
			}
		}

		[XmlIgnore]
		public List<int> OptionValues { get; set; }
		/// <summary>
		/// Signature of the callback bound by Init. It receives the target, this option and the
		/// level index given to Apply.
		/// </summary>
		public delegate void GearOptionFunc(object target, GearOption option, int levelIndex);

		[XmlIgnore]
		protected GearOptionFunc funcApply = null;

		public static int SortByGroupType(GearOption a, GearOption b)
		{
			return a.GroupType.CompareTo(b.GroupType);
		}

		/// <summary>
		/// Must be called before Apply does anything. It also fills paramInt from Param.
		/// </summary>
		public virtual void Init(GearOptionFunc func)
		{
			funcApply = func;
			ParseParam();
		}

		public virtual void Apply(object target, int levelIndex)
		{
			// With no callback bound, Apply does nothing.
			if (funcApply == null)
			{
				return;
			}
			funcApply(target, this, levelIndex);
		}

		public virtual void ParseParam()
		{
			int value = 0;

			// paramInt is assigned only on success, so an earlier value survives a failed parse.
			if (int.TryParse(Param, out value))
			{
				paramInt = value;
			}
		}

		/// <summary>
		/// Identity is the group and option ID pair, the same pair that MakeOptionId packs. All
		/// other fields are ignored.
		/// </summary>
		public bool Equals(GearOption target)
		{
			if (target == null) { return false; }

			return OptionGroupID == target.OptionGroupID && ID == target.ID;
		}

		/// <summary>
		/// Compares Type, then Param by case-sensitive ordinal match, with two null Params counting
		/// as equal. Unlike GetOptions, this comparison does not ignore case.
		/// </summary>
		public bool EqualType(GearOption target)
		{
			if (Type != target.Type) { return false; }
			if (Param == null && target.Param == null) { return true; }

			return (Param != null && Param.Equals(target.Param));
		}

		/// <summary>
		/// param가 첫번째 인덱스 부터 시작함.
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		public int GetOptionValue(int level)
		{
			// Levels start at 1 and are clamped to the last value. With values [5, 8, 12], level 2
			// gives 8 and level 7 gives 12, while level 0 or below gives 0.
			if (level <= 0 || OptionValues == null || OptionValues.Count == 0)
			{
				return 0;
			}

			int safeMaxIndex = Math.Min(level, OptionValues.Count) - 1;
			return OptionValues[safeMaxIndex];
		}

		public int GetOptionValueMaxLevel()
		{
			if (OptionValues == null || OptionValues.Count == 0)
			{
				return 0;
			}

			// Value of the highest defined level, or 0 when there are no values.
			int maxIdx = OptionValues.Count - 1;
			return OptionValues[maxIdx];
		}



		public int GetValueFromLevelIndex(int level)
		{
			try{
				// Unlike GetOptionValue, this does not clamp the level. A level outside 1 to
				// Count, or null OptionValues, is caught and gives 0.
				return OptionValues[level-1];
			}
			catch(Exception){
				return 0;
			}
		}




		// for gear option combine.
		public static long MakeOptionId(int optionGroup, int optionId)
		{
			// Places the group's four bytes first and the option ID's four bytes after them, in
			// BitConverter's byte order, and reads all eight as one long. On a little-endian
			// machine the group fills the low 32 bits and the ID the high 32 bits. For example,
			// group 1 and ID 2 give 0x0000000200000001.
			byte[] groupBytes = BitConverter.GetBytes(optionGroup);
			byte[] idBytes = BitConverter.GetBytes(optionId);
			byte[] mergedBytesArray = new byte[groupBytes.Length + idBytes.Length];
			mergedBytesArray[0] = groupBytes[0];
			mergedBytesArray[1] = groupBytes[1];
			mergedBytesArray[2] = groupBytes[2];
			mergedBytesArray[3] = groupBytes[3];
			mergedBytesArray[4] = idBytes[0];
			mergedBytesArray[5] = idBytes[1];
			mergedBytesArray[6] = idBytes[2];
			mergedBytesArray[7] = idBytes[3];
			long mergedNumber = BitConverter.ToInt64(mergedBytesArray, 0);
			return mergedNumber;
		}

		/// <summary>
		/// Inverse of MakeOptionId(int, int) on the same machine, since both use BitConverter's
		/// byte order.
		/// </summary>
		public static void ParseOptionId(long source, out int optionGroup, out int optionId)
		{
			// 앞 4바이트, 뒤 4바이트를 각각 int로 출력한다.
			byte[] allBytes = BitConverter.GetBytes(source);
			byte[] group = new byte[4];
			byte[] id = new byte[4];
			group[0] = allBytes[0];
			group[1] = allBytes[1];
			group[2] = allBytes[2];
			group[3] = allBytes[3];
			id[0] = allBytes[4];
			id[1] = allBytes[5];
			id[2] = allBytes[6];
			id[3] = allBytes[7];
			optionGroup = BitConverter.ToInt32(group, 0);
			optionId = BitConverter.ToInt32(id, 0);
		}

		public static long MakeOptionId(GearOption option)
		{
            // The pair group -1 and ID 0 maps to -1 instead of a packed value. Parsing -1 back
            // gives group -1 and ID -1.
            if(option.OptionGroupID.Equals(-1) && option.ID == 0)
            { return -1; }
            
			return MakeOptionId(option.OptionGroupID, option.ID);
		}

		public static GearOption ParseOptionId(long source)
		{
			int groupId = 0;
			int optionId = 0;
			
			ParseOptionId(source, out groupId, out optionId);
			// Null when the group or the option is not in the loaded table.
			return GearOptionTable.Instance.GetOption(groupId, optionId);
		}
	}

	[XmlRoot("GearTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class GearOptionContainer
	{
		[XmlArray("OptionNames")]
		[XmlArrayItem("Data", typeof(GearOptionNameData))]
		public List<GearOptionNameData> optionNames;

		[XmlArray("OptionValueDescs")]
		[XmlArrayItem("Data", typeof(GearOptionNameData))]
		public List<GearOptionNameData> optionValueDescs;

		[XmlArray("OptionDetailDescs")]
		[XmlArrayItem("Data", typeof(GearOptionNameData))]
		public List<GearOptionNameData> optionDetailDescs;

		[XmlArray("GearOptions")]
		[XmlArrayItem("Option", typeof(GearOption))]
		public List<GearOption> items { get; set; }
	}

	public class GearOptionTable : BaseTable<int, GearOption, GearOptionContainer, GearOptionTable>
	{
		/// <summary>
		/// Static state shared by all lookups, mapping a group ID to a map from option ID to
		/// option. Build fills it and only Release empties it, so a second Build without Release
		/// keeps earlier entries.
		/// </summary>
		static Dictionary<int, Dictionary<int, GearOption>> groups = new Dictionary<int, Dictionary<int, GearOption>>();
		/// <summary>
		/// Maps a type to text from the three text sections. A later entry for the same Type
		/// overwrites an earlier one.
		/// </summary>
		static Dictionary<GearOptionType, string> optionNames = new Dictionary<GearOptionType, string>();
		static Dictionary<GearOptionType, string> optionValueDescs = new Dictionary<GearOptionType, string>();
		static Dictionary<GearOptionType, string> optionDetailDescs = new Dictionary<GearOptionType, string>();

		protected override bool Build(ref string message, GearOptionContainer container, bool checkValidity)
		{
			string invalidMessage = string.Empty;

			foreach (var item in container.items)
			{
				try
				{
					// An option that fails here is reported and left out of both Items and groups.
					var value = item.OptionValues;
				}
				catch(Exception)
				{
					invalidMessage += string.Format(" * invalid Option Value: Option ID = {0}\n", item.ID);
					continue;
				}
				
				// Items is keyed by option ID alone across all groups. If two groups use the same
				// ID, Items keeps only the later option, while groups keeps both.
				Items[item.ID] = item;

				Dictionary<int, GearOption> group = null;
				if (!groups.TryGetValue(item.OptionGroupID, out group))
				{
					group = new Dictionary<int, GearOption>();
					groups.Add(item.OptionGroupID, group);
				}

				// A repeated group and ID pair is reported and still overwrites the earlier
				// option. It makes Build return false once all sections are read.
				if (group.ContainsKey(item.ID))
				{
					invalidMessage += string.Format("  * Duplicated Key (GroupID = {0} , OptionID = {1}\n", item.OptionGroupID, item.ID);
				}

				group[item.ID] = item;
			}

			//ID, Name Pair
			foreach (var item in container.optionNames)
			{
				optionNames[item.Type] = item.Name;
			}

			foreach (var item in container.optionValueDescs)
			{
				optionValueDescs[item.Type] = item.Name;
			}

			foreach (var item in container.optionDetailDescs)
			{
				optionDetailDescs[item.Type] = item.Name;
			}

			if (!string.IsNullOrEmpty(invalidMessage))
			{
				message += string.Format("Build Failed : {0}\n", XmlFileName);
				message += invalidMessage;
				return false;
			}

			// The success count is the number of groups, not the number of options.
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, groups.Count);
			return true;
		}

		public override void Release()
		{
			Items.Clear();
			groups.Clear();
			optionNames.Clear();
			optionValueDescs.Clear();
			optionDetailDescs.Clear();
		}

		public GearOption GetOption(int groupId, int optionId)
		{
			var group = GetOptionGroup(groupId);
			if (group == null) { return null; }

			GearOption option = null;
			group.TryGetValue(optionId, out option);
			return option;
		}

		public bool IsExistOptionGroup(int groupId)
		{
			var group = GetOptionGroup(groupId);
			return group != null && group.Count > 0;
		}
		/// <summary>
		/// 옵션 그룹 테이블에서 OptionGroupID값으로 그룹을 검색
		/// </summary>
		/// <param name="groupId"></param>
		/// <returns></returns>
		public Dictionary<int, GearOption> GetOptionGroup(int groupId)
		{
			// Returns null when Items is empty or the group ID is not present.
			if (groups == null || Items.Count == 0 || !groups.ContainsKey(groupId)) { return null; }
			return groups[groupId];
		}

		/// <summary>
		/// 옵션 그룹에서 테이블에서 OptionGroupID 값으로 그룹을 검색하고, 옵션 리스트로 리턴
		/// </summary>
		/// <param name="groupId"></param>
		/// <returns></returns>
		public List<GearOption> GetOptions(int groupId)
		{
			var group = GetOptionGroup(groupId);
			if (group == null) { return null; }

			// Builds a new list on each call, in the group dictionary's enumeration order.
			return group.Values.ToList();
		}

		/// <summary>
		/// optionid(int)과 Param() string 이 모두 같아야함.
		/// </summary>
		/// <param name="groupId"></param>
		/// <param name="type"></param>
		/// <param name="optionParam"></param>
		/// <returns></returns>
		public List<GearOption> GetOptions(int groupId, GearOptionType type, string optionParam)
		{
			List<GearOption> list = new List<GearOption>();
			var group = GetOptionGroup(groupId);
			if (group != null)
			{
				foreach (var option in group.Values)
				{
					if (option.Type == type)
					{
						// A null or empty optionParam matches every option of the type. Otherwise
						// Param is compared ignoring case.
						if (string.IsNullOrEmpty(optionParam) || optionParam.Equals(option.Param, StringComparison.OrdinalIgnoreCase))
						{
							list.Add(option);
						}
					}
				}
			}

			return list;
		}

		/// <summary>
		/// 한번호출로 목걸이 일반, 목걸이 레어 체크가능함.
		/// </summary>
		/// <param name="groupId"></param>
		/// <param name="groupType"></param>
		/// <returns></returns>
		public bool CheckOptionGroupType(int groupId, GearOptionGroupType groupType)
		{
			var group = GetOptionGroup(groupId);
			if (group == null || group.Count == 0) { return false; }

			// Checks only the first option enumerated, so the answer assumes every option in the
			// group shares one GroupType.
			var option = group.Values.First();
			return option != null && option.GroupType == groupType;
		}

		/// <summary>
		/// 옵션명 반환
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public string GetOptionName(GearOptionType type)
		{
			// Null when the type has no text.
			string value = null;
			if (optionNames != null)
			{
				optionNames.TryGetValue(type, out value);
			}
			return value;
		}

		/// <summary>
		/// 옵션값 설명 텍스트 반환
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public string GetOptionValueDesc(GearOptionType type)
		{
			string value = null;
			if (optionValueDescs != null)
			{
				optionValueDescs.TryGetValue(type, out value);
			}
			return value;
		}

		/// <summary>
		/// 상세보기 텍스트 반환
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public string GetOptionDetailDesc(GearOptionType type)
		{
			string value = null;
			if (optionDetailDescs != null)
			{
				optionDetailDescs.TryGetValue(type, out value);
			}
			return value;
		}
	}
}
