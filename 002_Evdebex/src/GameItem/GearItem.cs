/*
 * Represents an owned gear piece loaded from database columns and JSON. Level and option IDs and
 * levels are kept in ev_byte, ev_long and ev_bool fields, with option slots exposed as per-column
 * properties. Changing the id, level or an option marks the item dirty. Reading a
 * definition-derived property (rarity, type, brand, max level) first calls Invalidate when dirty,
 * which refetches the gear definition from GameItemTable and recomputes the max level. Option
 * objects are rebuilt from the stored IDs on every read of Options.
 */
using System;
using System.Collections.Generic;
using Evdebex.Database;
using Evdebex.Xml;
using Evdebex.Security;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
	[DatabaseResult]
	public class GearItem : GameItem, IComparable<GearItem>
	{
		#region Database Load

		protected ev_byte _level = 0;
		protected ev_byte _exp = 0;

		[JsonAttrib(Name = "BrandLevel")]
		public byte BrandLevel
		{
			get { return brandLevel; }
			set
			{
				brandLevel = value;
			}
		}
		private byte brandLevel;

		public byte realLevel
		{
			get
			{
				return (byte)((ev_byte)level + (ev_byte)brandLevel);
			}
		}

		[DatabaseColumn(3)]
		[JsonAttrib(Name = "level")]
		public byte level
		{
			get
			{
				return (byte)_level;
			}
			set
			{
				// Setting the same value is a no-op, so only a real change marks the item dirty.
				if ((ev_byte)_level == value)
				{
					return;
				}
				_level = value;
				dirty = true;
			}
		}

		public bool IsMaxLevel
		{
			get
			{
				if (dirty) Invalidate();

				// With no gear definition MaxLevel is int.MaxValue, so a byte level never reaches
				// it and this stays false.
				return level >= MaxLevel;
			}
		}

		[DatabaseColumn(4)]
		[JsonAttrib(Name = "Exp")]
		public byte Exp
		{
			get
			{
				return _exp;
			}
			set
			{
				_exp = value;
			}
		}

		/// <summary>
		/// Slot 0 is the main option and slots 1–4 the extra options; each array holds
		/// OptionCountMax entries.
		/// </summary>
		ev_long[] optionIds = new ev_long[OptionCountMax];
		ev_byte[] optionLevels = new ev_byte[OptionCountMax];

		public long GetOptionId(int index)
		{
			// An index outside 0..4 reads as 0 instead of throwing.
			if (0 > index || optionIds.Length <= index)
			{
				return 0;
			}
			return optionIds[index];
		}

		public byte GetOptionLevel(int index)
		{
			if (0 > index || optionLevels.Length <= index)
			{
				return 0;
			}
			return optionLevels[index];
		}

		public void SetOptionId(int index, long id)
		{
			if (0 > index || optionIds.Length <= index)
			{
				return;
			}
			// Only a change of value raises dirty, and it stays raised until the next Invalidate.
			dirty |= (optionIds[index] != id);
			optionIds[index] = id;
		}

		public void SetOptionLevel(int index, byte level)
		{
			if (0 > index || optionLevels.Length <= index)
			{
				return;
			}
			dirty |= (optionLevels[index] != level);
			optionLevels[index] = level;
		}

		[DatabaseColumn(5)]
		[JsonAttrib(Name = "MainOption_ID")]
		public long MainOption_ID
		{
			get
			{
				return GetOptionId(0);
			}
			set
			{
				SetOptionId(0, value);
			}
		}

		public long MainOption_Level
		{
			get
			{
				// Computed rather than stored: level plus brandLevel in uint arithmetic, so level
				// 250 with brand 10 gives 260 instead of wrapping.
				return (brandLevel > 0) ? (uint)level + (uint)brandLevel : level;
			}
		}

		[DatabaseColumn(7)]
		[JsonAttrib(Name = "Option1_ID")]
		public long Option1_ID
		{
			get
			{
				return GetOptionId(1);
			}
			set
			{
				SetOptionId(1, value);
			}
		}

		[DatabaseColumn(8)]
		[JsonAttrib(Name = "Option1_LvIdx")]
		public byte Option1_LvIdx
		{
			get
			{
				return GetOptionLevel(1);
			}
			set
			{
				SetOptionLevel(1, value);
			}
		}

		[DatabaseColumn(9)]
		[JsonAttrib(Name = "Option2_ID")]
		public long Option2_ID
		{
			get
			{
				return GetOptionId(2);
			}
			set
			{
				SetOptionId(2, value);
			}
		}

		[DatabaseColumn(10)]
		[JsonAttrib(Name = "Option2_LvIdx")]
		public byte Option2_LvIdx
		{
			get
			{
				return GetOptionLevel(2);
			}
			set
			{
				SetOptionLevel(2, value);
			}
		}

		[DatabaseColumn(11)]
		[JsonAttrib(Name = "Option3_ID")]
		public long Option3_ID
		{
			get
			{
				return GetOptionId(3);
			}
			set
			{
				SetOptionId(3, value);
			}
		}

		[DatabaseColumn(12)]
		[JsonAttrib(Name = "Option3_LvIdx")]
		public byte Option3_LvIdx
		{
			get
			{
				return GetOptionLevel(3);
			}
			set
			{
				SetOptionLevel(3, value);
			}
		}

		[DatabaseColumn(13)]
		[JsonAttrib(Name = "Option4_ID")]
		public long Option4_ID
		{
			get
			{
				return GetOptionId(4);
			}
			set
			{
				SetOptionId(4, value);
			}
		}

		[DatabaseColumn(14)]
		[JsonAttrib(Name = "Option4_LvIdx")]
		public byte Option4_LvIdx
		{
			get
			{
				return GetOptionLevel(4);
			}
			set
			{
				SetOptionLevel(4, value);
			}
		}

		protected ev_bool _NorMaterial = false;
		[DatabaseColumn(15)]
		[JsonAttrib(Name = "NotMaterial")]
		public bool NotMaterial
		{
			get
			{
				return (bool)_NorMaterial;
			}

			set
			{
				_NorMaterial = value;
			}
		}

		[DatabaseColumn(16)]
		[JsonAttrib(Name = "changedid")]
		public int ChangedId { get; set; }

		public int Rarity
		{
			get
			{
				// Refreshes the cached gear data first, then falls back to a default when the item
				// ID has no gear definition.
				if (dirty) Invalidate();

				if (null == gearData)
				{
					return 0;
				}
				return gearData.rarity;
			}
		}

		/// <summary>
		/// A gear that can only be used up as material: its data forbids wearing it (DisableEquip).
		/// </summary>
		public bool IsMaterialItem
		{
			get
			{
				if (dirty) Invalidate();
				// A missing definition counts as not a material item.
				return null != gearData && gearData.disableEquip;
			}
		}

		public GearItemType GearType
		{
			get
			{
				if (dirty) Invalidate();

				if (null == gearData)
				{
					return GearItemType.GLOVE;
				}
				return gearData.gearItemType;
			}
		}

		public GearBrandType BrandType
		{
			get
			{
				if (dirty) Invalidate();

				if (null == gearData)
				{
					return GearBrandType.None;
				}
				return gearData.brandtype;
			}
		}

        public PremiumGearType premiumGear
        {
            get
            {
                if (dirty) Invalidate();

                if(null == gearData)
                {
                    return PremiumGearType.Normal;
                }
                return gearData.premiumGear;
            }
        }

		public int MaxLevel
		{
			get
			{
				if (dirty) Invalidate();
				return maxLevel;
			}
			private set
			{
				maxLevel = value;
			}
		}

		public override string ToString()
		{
			return string.Format(
				"sn : {0}\n" +
				"id : {1}\n" +
				"level : {2}\n" +
				"upgrade_bonus : {3}\n"+
				"MainOptionID : {4}\n" +
				"MainOptionLevel : {5}",
				sn, id, level, Exp, MainOption_ID, MainOption_Level);
		}

		/// <summary>
		/// Compares the option with the parsed option of each slot from main to Option4 and returns
		/// the first match's level: the main slot yields MainOption_Level, the others their stored
		/// level index; null or no match gives -1.
		/// </summary>
		public int GetOptionLevelIndex(GearOption option)
		{
			if (null == option)
			{
				return -1;
			}
			if (option.Equals(GearOption.ParseOptionId(MainOption_ID)))
			{
				return (int)MainOption_Level;
			}
			if (option.Equals(GearOption.ParseOptionId(Option1_ID)))
			{
				return Option1_LvIdx;
			}
			if (option.Equals(GearOption.ParseOptionId(Option2_ID)))
			{
				return Option2_LvIdx;
			}
			if (option.Equals(GearOption.ParseOptionId(Option3_ID)))
			{
				return Option3_LvIdx;
			}
			if (option.Equals(GearOption.ParseOptionId(Option4_ID)))
			{
				return Option4_LvIdx;
			}
			return -1;
		}

		public List<GearOption> Options
		{
			get
			{
				List<GearOption> options = new List<GearOption>();
				// Every slot is added, including null results, so the list always has
				// OptionCountMax entries in slot order.
				for (int i = 0; i < OptionCountMax; i++)
				{
					GearOption option = GearOption.ParseOptionId(GetOptionId(i));
					options.Add(option);

					if (null == option)
					{
						continue;
					}

					// As a side effect, the main and fixed option fields are updated; a later slot
					// of the same group overwrites an earlier one.
					switch (option.GroupType)
					{
						case GearOptionGroupType.MAIN:
							MainOption = option;
							break;
						case GearOptionGroupType.FIXED:
							FixedOption = option;
							break;
					}
				}

				return options;
			}
		}

		public GearOption MainOption
		{
			get
			{
				// Options is read for its side effect of refreshing mainOption; it always returns
				// a list, so this null branch is not taken.
				if (null == Options)
				{
					return null;
				}
				return mainOption;
			}
			private set
			{
				mainOption = value;
			}
		}

		public GearOption FixedOption
		{
			get
			{
				if (null == Options)
				{
					return null;
				}
				return fixedOption;
			}
			private set
			{
				fixedOption = value;
			}
		}

		#endregion

		#region Items

		public const int OptionCountMax = 5;

		GearItemData gearData;
		int maxLevel;
		GearOption mainOption;
		GearOption fixedOption;

		public GearItem Clone()
		{
			// The initializer runs the public setters, so a non-zero id marks the clone dirty and
			// its gear data loads on first use.
			return new GearItem()
			{
				id = this.id,
				Exp = this.Exp,
				level = this.level,
				MainOption_ID = this.MainOption_ID,
				Option1_ID = Option1_ID,
				Option1_LvIdx = Option1_LvIdx,
				Option2_ID = Option2_ID,
				Option2_LvIdx = Option2_LvIdx,
				Option3_ID = Option3_ID,
				Option3_LvIdx = Option3_LvIdx,
				Option4_ID = Option4_ID,
				Option4_LvIdx = Option4_LvIdx,
				sn = sn,
				NotMaterial = NotMaterial,
				ChangedId = ChangedId
			};
		}

		protected override void Invalidate()
		{
			base.Invalidate();

			// Base runs first to clear dirty; gear data is null when the id is unknown or not a
			// gear, and the main and fixed option caches are dropped.
			gearData = this.GetItemData<GearItemData>();
			MaxLevel = gearData != null ? gearData.GetMaxLevel() : int.MaxValue;
			mainOption = null;
			fixedOption = null;
		}

		public int CompareTo(GearItem a)
		{
			// A null argument compares as equal rather than sorting first.
			if (a == null)
			{
				return 0;
			}

			// Ascending by rarity, then level, then Exp; equal on all three gives 0.
			int result = this.Rarity.CompareTo(a.Rarity);
			if (result != 0)
			{
				return result;
			}

			result = this.level.CompareTo(a.level);
			if (result != 0)
			{
				return result;
			}

			result = this.Exp.CompareTo(a.Exp);
			if (result != 0)
			{
				return result;
			}

			return 0;
		}
		#endregion
	}
}
