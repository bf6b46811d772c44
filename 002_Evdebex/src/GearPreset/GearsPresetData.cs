/*
 * Maps rows of the GearsPresetTable XML into GearsPresetData objects and turns one row into a
 * GearItem. The container holds the list read from the GearPresetList element. Each row stores its
 * extra options as three comma-separated strings. The OptionGroupIds, OptionIds and OptionLevels
 * properties parse those strings on first read and cache the result. ToGloveItem reads the three
 * lists together, so entry i of each list describes the same option.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Xml;

namespace Evdebex.GearPreset
{
	[XmlRoot("GearsPresetTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class GearsPresetContainer
	{
		/// <summary>
		/// Each Option element under GearPresetList becomes one GearsPresetData entry.
		/// </summary>
		[XmlArray("GearPresetList"), XmlArrayItem("Option", typeof(GearsPresetData))]
		public List<GearsPresetData> itemList { get; set; }
	}
	
	public class GearsPresetData
	{
		[XmlAttribute("Preset_ID")]
		public int PresetID;

		[XmlAttribute("Gear_ID")]
		public int GloveItemID;
		
		[XmlAttribute("Gear_Lv")]
		public byte GloveLv;

		[XmlAttribute("MainOption_GroupID")]
		public int MainOption_GroupID;
		
		[XmlAttribute("MainOption_ID")]
		public int MainOption_ID;

		/// <summary>
		/// Comma-separated group IDs such as "10,20"; position i here pairs with position i of
		/// OptionID_Set and OptionLv_Set.
		/// </summary>
		[XmlAttribute("OptionGroupID_Set")]
		public string _OptionGroupIdSet;

		[XmlAttribute("OptionID_Set")]
		public string _OptionIdSet;
		
		[XmlAttribute("OptionLv_Set")]
		public string _OptionLvSet;

		/// <summary>
		/// Parsed caches for the three set strings; each is filled on the first read of its
		/// property and reused after that.
		/// </summary>
		[XmlIgnore]
		List<int> _optionGroupIds;

		[XmlIgnore]
		List<int> _optionIds;

		[XmlIgnore]
		List<byte> _optionLevels;

		[XmlIgnore]
		public List<int> OptionGroupIds
		{
			get
			{
				// An empty or missing attribute yields null rather than an empty list, so callers
				// must check for null before using Count.
				if (string.IsNullOrEmpty(_OptionGroupIdSet))
					return null;

				if (_optionGroupIds == null)
				{
					_optionGroupIds = new List<int>();
					try
					{
						string[] strList = _OptionGroupIdSet.Split(',');
						if (strList == null) return null;

						for (int i = 0; i < strList.Length; i++)
						{
							// int.Parse rejects empty pieces, so a value like "10,,20" or one with
							// a trailing comma fails here.
							_optionGroupIds.Add(int.Parse(strList[i]));
						}
					}
					catch (Exception ex)
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						sb.AppendLine("[GearsPresetTable] Parsing Error: OptionGroupID");
						sb.AppendFormat(" * Preset ID: {0}\n", PresetID);
						sb.AppendFormat(" * Value: {0}\n", _OptionGroupIdSet);
						// The rethrown exception names the preset ID and the raw attribute text,
						// and carries the parse error as its inner exception.
						throw new Exception(sb.ToString(), ex);
					}
				}

				return _optionGroupIds;
			}
		}

		[XmlIgnore]
		public List<int> OptionIds
		{
			get 
			{
				if (string.IsNullOrEmpty(_OptionIdSet))
					return null;

				if (_optionIds == null)
				{
					_optionIds = new List<int>();
					try
					{
						string[] strList = _OptionIdSet.Split(',');
						if (strList == null) return null;

						for (int i = 0; i < strList.Length; i++)
						{
							// Unlike the other two properties, a parse error here is not rethrown;
							// the cached list keeps the values read before the bad entry.
							_optionIds.Add(int.Parse(strList[i]));
						}
					}
					catch
					{
					}
				}

				return _optionIds;
			}
		}

		[XmlIgnore]
		public List<byte> OptionLevels
		{
			get 
			{
				if (string.IsNullOrEmpty(_OptionLvSet))
					return null;

				if (_optionLevels == null)
				{
					_optionLevels = new List<byte>();
					try
					{
						string[] strList = _OptionLvSet.Split(',');
						if (strList == null) return null;

						for (int i = 0; i < strList.Length; i++)
						{
							// byte.Parse limits each level to 0–255; a larger value throws and is
							// wrapped by the catch below.
							_optionLevels.Add(byte.Parse(strList[i]));
						}
					}
					catch (Exception ex)
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						sb.AppendLine("[GearsPresetTable] Parsing Error: OptionLvSet");
						sb.AppendFormat(" * Preset ID: {0}\n", PresetID);
						sb.AppendFormat(" * Value: {0}\n", _OptionLvSet);
						throw new Exception(sb.ToString(), ex);
					}
				}

				return _optionLevels;
			}
		}

		/// <summary>
		/// Builds a GearItem whose sn and id are both the glove ID. The four extra slots start at
		/// -1 with level index 0, so the loop below can tell which slots are still free.
		/// </summary>
		public GearItem ToGloveItem()
		{
			GearItem gearItem = new GearItem() 
			{
				sn = GloveItemID,
				id = GloveItemID,
				level = GloveLv,

				MainOption_ID = GearOption.MakeOptionId(MainOption_GroupID, MainOption_ID),
				Option1_ID = -1,
				Option1_LvIdx = 0,
				Option2_ID = -1,
				Option2_LvIdx = 0,
				Option3_ID = -1,
				Option3_LvIdx = 0,
				Option4_ID = -1,
				Option4_LvIdx = 0,
			};

			// Groups of type FIXED always go to slot 4, and a later FIXED group overwrites an
			// earlier one. Other groups take the first of slots 1–3 still at -1. Example: with
			// groups "10,20,30,40" where only 20 is FIXED, 10 goes to slot 1, 20 to slot 4, 30 to
			// slot 2 and 40 to slot 3; a fourth non-fixed group would be dropped.
			for (int i = 0; OptionGroupIds != null && i < OptionGroupIds.Count; i++ )
			{
				int groupId = OptionGroupIds[i];
				// 옵션 그룹 ID가 고정 타입(FIXED)인 경우
				if (Evdebex.GameItem.GearOptionTable.Instance.CheckOptionGroupType(groupId, GearOptionGroupType.FIXED))
				{
					// 고정 슬롯
					gearItem.Option4_ID = OptionIds != null && 0 < OptionIds.Count ? GearOption.MakeOptionId(groupId, OptionIds[i]) : 0;
					// When OptionIds or OptionLevels is null or empty, the slot gets 0 instead of
					// -1, so it still counts as taken.
					gearItem.Option4_LvIdx = OptionLevels != null && 0 < OptionLevels.Count ? (byte)OptionLevels[i] : (byte)0;
				}
				else if (gearItem.Option1_ID == -1)
				{
					// 옵션1 슬롯
					gearItem.Option1_ID = OptionIds != null && 0 < OptionIds.Count ? GearOption.MakeOptionId(groupId, OptionIds[i]) : 0;
					gearItem.Option1_LvIdx = OptionLevels != null && 0 < OptionLevels.Count ? (byte)OptionLevels[i] : (byte)0;

				}
				else if (gearItem.Option2_ID == -1)
				{
					// 옵션2 슬롯
					gearItem.Option2_ID = OptionIds != null && 0 < OptionIds.Count ? GearOption.MakeOptionId(groupId, OptionIds[i]) : 0;
					gearItem.Option2_LvIdx = OptionLevels != null && 0 < OptionLevels.Count ? (byte)OptionLevels[i] : (byte)0;

				}
				else if (gearItem.Option3_ID == -1)
				{
					// 옵션3 슬롯
					gearItem.Option3_ID = OptionIds != null && 0 < OptionIds.Count ? GearOption.MakeOptionId(groupId, OptionIds[i]) : 0;
					gearItem.Option3_LvIdx = OptionLevels != null && 0 < OptionLevels.Count ? (byte)OptionLevels[i] : (byte)0;
				}
			}

			return gearItem;
		}
	}
}
