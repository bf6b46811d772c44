/*
 * Describes one skill read from XML attributes, and derives its ability lists and maximum level
 * from the shared SkillTable. IDs, the unlock level and the ability strings sit in protected ev_
 * backing fields behind plain-type properties. Each of the three ability slots has an ID list that
 * starts empty, and while it is empty the slot's Ability_0N string is parsed instead. Abilities
 * caches the first ID of each slot, and MaxLevel and GetAbilityData look those IDs up in
 * SkillTable.Instance, so that table must be loaded before either is first read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Security;
using Evdebex.Xml;

namespace Evdebex.Skill
{
	public class SkillItemData
	{
		public bool IsClanSkill()
		{
			return this.Skill_Type == SkillType.CLAN_PASSIVE;
		}

		[XmlIgnore]
		protected ev_int _Skill_ID;

		[XmlIgnore]
		protected ev_int _Parent_Skill_ID;

		[XmlAttribute("Skill_ID")]
		public int Skill_ID
		{
			get
			{
				return (int)this._Skill_ID;
			}
			set
			{
				this._Skill_ID = (ev_int)value;
			}
		}

		[XmlAttribute("Parent_Skill_ID")]
		public int Parent_Skill_ID
		{
			get
			{
				return (int)this._Parent_Skill_ID;
			}
			set
			{
				this._Parent_Skill_ID = (ev_int)value;
			}
		}

		[XmlAttribute("Ability_01")]
		public string strAbilityId_01
		{
			get
			{
				return (string)this._strAbilityId_01;
			}
			set
			{
				this._strAbilityId_01 = (ev_string)value;
			}
		}

		[XmlAttribute("Ability_02")]
		public string strAbilityId_02
		{
			get
			{
				return (string)this._strAbilityId_02;
			}
			set
			{
				this._strAbilityId_02 = (ev_string)value;
			}
		}

		[XmlAttribute("Ability_03")]
		public string strAbilityId_03
		{
			get
			{
				return (string)this._strAbilityId_03;
			}
			set
			{
				this._strAbilityId_03 = (ev_string)value;
			}
		}

		[XmlAttribute("Unlock_LV")]
		public int Unlock_LV
		{
			get
			{
				return (int)this._Unlock_LV;
			}
			set
			{
				this._Unlock_LV = (ev_int)value;
			}
		}

		/// <summary>
		/// Returns the live list, so entries added through it change what AbilityId_01 and
		/// AbilityId_01_cnt report afterwards.
		/// </summary>
		[XmlIgnore]
		public List<ev_int> listAbilityId_1
		{
			get
			{
				return this._AbilityId_01;
			}
		}

		/// <summary>
		/// With the list empty, idx is ignored and strAbilityId_01 is parsed, and int.Parse throws
		/// if that string is null or not a number. Otherwise idx must lie within the list, or the
		/// indexer throws.
		/// </summary>
		public int AbilityId_01(int idx = 0)
		{
			if (this._AbilityId_01.Count == 0)
			{
				return int.Parse(this.strAbilityId_01);
			}
			return (int)this._AbilityId_01[idx];
		}

		/// <summary>
		/// Counts only list entries, so it returns 0 while AbilityId_01 still yields one ID parsed
		/// from the string.
		/// </summary>
		public int AbilityId_01_cnt()
		{
			return this._AbilityId_01.Count;
		}

		[XmlIgnore]
		public List<ev_int> listAbilityId_2
		{
			get
			{
				return this._AbilityId_02;
			}
		}

		/// <summary>
		/// Works like AbilityId_01, for the second slot.
		/// </summary>
		public int AbilityId_02(int idx = 0)
		{
			if (this._AbilityId_02.Count == 0)
			{
				return int.Parse(this.strAbilityId_02);
			}
			return (int)this._AbilityId_02[idx];
		}

		public int AbilityId_02_cnt()
		{
			return this._AbilityId_02.Count;
		}

		[XmlIgnore]
		public List<ev_int> listAbilityId_3
		{
			get
			{
				return this._AbilityId_03;
			}
		}

		/// <summary>
		/// Works like AbilityId_01, for the third slot.
		/// </summary>
		public int AbilityId_03(int idx = 0)
		{
			if (this._AbilityId_03.Count == 0)
			{
				return int.Parse(this.strAbilityId_03);
			}
			return (int)this._AbilityId_03[idx];
		}

		public int AbilityId_03_cnt()
		{
			return this._AbilityId_03.Count;
		}

		[XmlIgnore]
		public int[] Abilities
		{
			get
			{
				// Built once on first read from index 0 of each slot; later changes to the lists
				// or strings are not reflected in the cached array.
				if (this._Abilities == null)
				{
					this._Abilities = new int[]
					{
						this.AbilityId_01(0),
						this.AbilityId_02(0),
						this.AbilityId_03(0)
					};
				}
				return this._Abilities;
			}
		}

		[XmlIgnore]
		public int MaxLevel
		{
			get
			{
				// Computed on first read and cached; every later read returns the stored sum.
				if (this._MaxLevel == null)
				{
					this._MaxLevel = new int?(0);
					if (this.Abilities != null)
					{
						for (int i = 0; i < this.Abilities.Length; i++)
						{
							List<SkillAbilityItemData> abilityList = SkillTable.Instance.GetAbilityList(this.Abilities[i]);
							if (abilityList != null && abilityList.Count > 0)
							{
								// Each found list adds its count minus one. For example, lists of
								// 5, 3 and 1 entries give 4 + 2 + 0 = 6, and a missing or empty
								// list adds nothing.
								this._MaxLevel += abilityList.Count - 1;
							}
						}
					}
				}
				return this._MaxLevel.Value;
			}
		}

		[XmlIgnore]
		public List<SkillAbilityItemData> Ability_01
		{
			get
			{
				return this.GetAbilityData(1);
			}
		}

		[XmlIgnore]
		public List<SkillAbilityItemData> Ability_02
		{
			get
			{
				return this.GetAbilityData(2);
			}
		}

		[XmlIgnore]
		public List<SkillAbilityItemData> Ability_03
		{
			get
			{
				return this.GetAbilityData(3);
			}
		}

		public List<SkillAbilityItemData> GetAbilityData(int abilityNumber)
		{
			// abilityNumber is 1-based: 1 to 3 map to Abilities[0] to Abilities[2], and any other
			// number, such as 0 giving index -1, returns null.
			int index = abilityNumber - 1;
			if (index < 0 || index >= this.Abilities.Length)
			{
				return null;
			}
			return SkillTable.Instance.GetAbilityList(this.Abilities[index]);
		}

		[XmlIgnore]
		public bool equipRestricted
		{
			get
			{
				// EquipID stays 0 when the attribute is absent, which makes this false.
				return this.equipID != 0;
			}
		}

		[XmlAttribute("EquipID")]
		public int equipID;

		[XmlAttribute("Name")]
		public string Name;

		[XmlAttribute("Skill_Img_name")]
		public string Skill_ImgName;

		[XmlAttribute("Skill_Type")]
		public SkillType Skill_Type;

		[XmlAttribute("SkillUseAbleMode")]
		public SkillUseAbleMode UseAbleMode;

		[XmlAttribute("Skill_Param")]
		public string Skill_Param;

		[XmlAttribute("Control")]
		public SkillControlType Control;

		[XmlAttribute("Skill_Category")]
		public SkillCategoryType Category;

		[XmlAttribute("SkillDescID")]
		public string SkillDescID;

		[XmlAttribute("Show")]
		public bool isShow;

		/// <summary>
		/// Protected, so XmlSerializer skips these; the public strAbilityId properties carry their
		/// values.
		/// </summary>
		protected ev_string _strAbilityId_01;

		protected ev_string _strAbilityId_02;

		protected ev_string _strAbilityId_03;

		[XmlIgnore]
		protected ev_int _Unlock_LV;

		/// <summary>
		/// The lists start empty, so the string attributes supply the IDs until entries are added.
		/// </summary>
		[XmlIgnore]
		private List<ev_int> _AbilityId_01 = new List<ev_int>();

		[XmlIgnore]
		private List<ev_int> _AbilityId_02 = new List<ev_int>();

		[XmlIgnore]
		private List<ev_int> _AbilityId_03 = new List<ev_int>();

		[XmlAttribute("SkillSpecialCharacter")]
		public string Skill_SpecialCharacter;

		[XmlAttribute("PurchasePriceType")]
		public string PurchasePriceType;

		[XmlAttribute("PurchasePriceValue")]
		public int PurchasePriceValue;

		/// <summary>
		/// Null until MaxLevel is first read.
		/// </summary>
		[XmlIgnore]
		private int? _MaxLevel;

		[XmlIgnore]
		private int[] _Abilities;
	}
}
