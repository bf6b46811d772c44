/*
 * Defines the skill records read from XML tables and from database or JSON rows. BaseSkillItem
 * links a stored row to its SkillItemData definition through the SkillTable singleton and caches
 * that lookup until Skill_ID changes. It also maps an ability id to one of its three level fields
 * through the table's 1-based ability index. BuffItemData turns its comma-separated sub-ability
 * string into an integer list on the first read and keeps that list. The buff and effect records
 * blank any name XmlUtil rejects when ResetInvalidStrings is called, which SkillTable's Build does
 * for each of them.
 */
namespace Evdebex.Skill
{
    using Evdebex.Database;
    using Evdebex.Security;
    using Evdebex.Xml;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using LitJson = TelteRex.LitJson;

    /// <summary>
    /// Description text for one ability type; SkillTable keys these by AbilityType, and
    /// GetDamageDesc returns Desc.
    /// </summary>
    public class SkillDamageData
    {
        [XmlAttribute("AbilityType")]
        public SkillAbilityType AbilityType;
        [XmlAttribute("Desc")]
        public string Desc;
    }

    /// <summary>
    /// Synergy row for one special character; SkillTable keys it by Type and compares LinkType and
    /// AdvantageType with another skill's Skill_SpecialCharacter.
    /// </summary>
    public class SkillSpecialItemData
    {
        [XmlAttribute("SkillSpecial_Character")]
        public string Type;
        [XmlAttribute("SkillSpecial_LinkType")]
        public string LinkType;
        [XmlAttribute("SkillSpecial_AdvantageType")]
        public string AdvantageType;
        [XmlAttribute("SynergyEffectStance")]
        public string SynergyEffectStance;
        [XmlAttribute("SynergyEffectCommon")]
        public string SynergyEffectCommon;
        [XmlAttribute("SynergyGuideCommon")]
        public string SynergyGuideCommon;

        /// <summary>
        /// True only when AdvantageType and skill are both non-null and AdvantageType equals the
        /// skill's Skill_SpecialCharacter by ordinal, case-sensitive comparison. SkillTable calls
        /// this on the stance's row and passes the common skill as the argument.
        /// </summary>
        public bool IsAdvantageType(SkillItemData skill)
        {
            return ((this.AdvantageType != null) && ((skill != null) && this.AdvantageType.Equals(skill.Skill_SpecialCharacter)));
        }

        /// <summary>
        /// Same test as IsAdvantageType, made against LinkType.
        /// </summary>
        public bool IsLinkType(SkillItemData skill)
        {
            return ((this.LinkType != null) && ((skill != null) && this.LinkType.Equals(skill.Skill_SpecialCharacter)));
        }
    }

    /// <summary>
    /// Stored skill row: Skill_ID and three ability levels in database columns 1 to 4; the matching
    /// definition is fetched from SkillTable on demand.
    /// </summary>
    [DatabaseResult]
    public class BaseSkillItem
    {
        protected ev_int _AbilityLevel_1 = 0;
        protected ev_int _AbilityLevel_2 = 0;
        protected ev_int _AbilityLevel_3 = 0;
        protected ev_int _Skill_ID = -1;
        /// <summary>
        /// Definition cached for the current Skill_ID; null means it has not been fetched yet or
        /// was not found.
        /// </summary>
        private SkillItemData _data;

        /// <summary>
        /// GetAbilityIndex gives the 1-based position of ability_id in the skill's Abilities array,
        /// or -1 for an unknown skill or ability. Any index outside 1 to 3 yields 0. Example: with
        /// Abilities [501, 502, 503] and ability_id 502 the index is 2, so AbilityLevel_2 is
        /// returned.
        /// </summary>
        public int GetAbilityLevel(int ability_id)
        {
            switch (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityIndex(this.Skill_ID, ability_id))
            {
                case 1:
                    return this.AbilityLevel_1;

                case 2:
                    return this.AbilityLevel_2;

                case 3:
                    return this.AbilityLevel_3;
            }
            return 0;
        }

        public virtual SkillClassType GetSkillClassType()
        {
            return SkillClassType.BASE;
        }

        /// <summary>
        /// IsMaxLevel compares this sum with the definition's MaxLevel.
        /// </summary>
        public int GetSkillTotalLevel()
        {
            return ((this.AbilityLevel_1 + this.AbilityLevel_2) + this.AbilityLevel_3);
        }

        [DatabaseColumn(1), LitJson.JsonAttrib(Name="Skill_ID")]
        public int Skill_ID
        {
            get
            {
                return this._Skill_ID;
            }
            set
            {
                this._Skill_ID = value;
                // Dropping the cache makes the next data read fetch the definition for the new id
                // instead of returning the old one.
                this._data = null;
            }
        }

        [LitJson.JsonAttrib(Name="AbilityLevel_1"), DatabaseColumn(2)]
        public int AbilityLevel_1
        {
            get
            {
                return this._AbilityLevel_1;
            }
            set
            {
                this._AbilityLevel_1 = value;
            }
        }

        /// <summary>
        /// Uses column number 3, the one after AbilityLevel_1.
        /// </summary>
        [DatabaseColumn(3), LitJson.JsonAttrib(Name="AbilityLevel_2")]
        public int AbilityLevel_2
        {
            get
            {
                return this._AbilityLevel_2;
            }
            set
            {
                this._AbilityLevel_2 = value;
            }
        }

        [LitJson.JsonAttrib(Name="AbilityLevel_3"), DatabaseColumn(4)]
        public int AbilityLevel_3
        {
            get
            {
                return this._AbilityLevel_3;
            }
            set
            {
                this._AbilityLevel_3 = value;
            }
        }

        public SkillItemData data
        {
            get
            {
                // A null result is not remembered, so every read repeats the lookup until a
                // definition is found.
                if (this._data == null)
                {
                    this._data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(this.Skill_ID);
                }
                return this._data;
            }
        }

        public virtual bool IsMaxLevel
        {
            get
            {
                int skillTotalLevel = this.GetSkillTotalLevel();
                // False when there is no definition. Example: levels 3, 2 and 1 sum to 6, which
                // gives true against MaxLevel 6 and false against MaxLevel 7.
                return ((this.data != null) && (skillTotalLevel >= this.data.MaxLevel));
            }
        }
    }

    public class SkillPresetData
    {
        [XmlAttribute("PresetIdx")]
        public byte PresetIdx;
        [XmlAttribute("Type")]
        public SkillPresetType PresetType;
        [XmlAttribute("UnlockPriceType")]
        public string PriceType;
        [XmlAttribute("UnlockPrice")]
        public int price;

        /// <summary>
        /// A zero UnlockPrice marks the preset as unlocked from the start; SkillTable picks
        /// NormalPreset from the NORMAL presets where this is true.
        /// </summary>
        public bool InitialUnlock
        {
            get
            {
                return (this.price == 0);
            }
        }
    }

    /// <summary>
    /// XML definition of a buff, cached by BuffID in SkillTable; a duplicate id fails the table
    /// build.
    /// </summary>
    public class BuffItemData
    {
        protected ev_int _BuffID;
        [XmlAttribute("GroupID")]
        public int GroupID;
        [XmlAttribute("MainAbilityType")]
        public SkillAbilityType MainAbilityType;
        [XmlAttribute("BuffType")]
        public BuffType BuffType;
        [XmlAttribute("BuffTarget")]
        public BuffTarget BuffTarget;
        protected ev_string _SubAbilityIDs;
        [XmlAttribute("SequenceName")]
        public string SequenceName;
        [XmlAttribute("DelaySequenceTime"), Obsolete("연출 방식 변경으로 사용할 필요가 없어 보입니다.")]
        public float DelaySequenceTime;
        [XmlAttribute("IconName")]
        public string IconName;
        [XmlAttribute("TextName")]
        public string TextName;
        [XmlAttribute("AnimName")]
        public string AnimName;
        [XmlAttribute("EffectName_PC")]
        public string EffectNamePC;
        [XmlAttribute("EffectName_NPC")]
        public string EffectNameNPC;
        /// <summary>
        /// Built from SubAbilityIDs on the first SubAbilityIdList read and reused after that, so
        /// later changes to SubAbilityIDs do not reach it.
        /// </summary>
        [XmlIgnore]
        private List<int> _subAbilityIDs;
        /// <summary>
        /// Null until hasIcon is assigned; after that the assigned value takes precedence over the
        /// IconName check.
        /// </summary>
        private bool? _bHasIcon;

        /// <summary>
        /// Each name that XmlUtil.IsValidString rejects becomes an empty string; valid names are
        /// left as they are.
        /// </summary>
        public void ResetInvalidStrings()
        {
            if (!XmlUtil.IsValidString(this.IconName))
            {
                this.IconName = string.Empty;
            }
            if (!XmlUtil.IsValidString(this.TextName))
            {
                this.TextName = string.Empty;
            }
            if (!XmlUtil.IsValidString(this.AnimName))
            {
                this.AnimName = string.Empty;
            }
            if (!XmlUtil.IsValidString(this.EffectNamePC))
            {
                this.EffectNamePC = string.Empty;
            }
            if (!XmlUtil.IsValidString(this.EffectNameNPC))
            {
                this.EffectNameNPC = string.Empty;
            }
        }

        [XmlAttribute("BuffID")]
        public int BuffID
        {
            get
            {
                return this._BuffID;
            }
            set
            {
                this._BuffID = value;
            }
        }

        [XmlIgnore]
        public bool hasAnim
        {
            get
            {
                return XmlUtil.IsValidString(this.AnimName);
            }
        }

        [XmlAttribute("SubAbilityIDs")]
        public string SubAbilityIDs
        {
            get
            {
                return this._SubAbilityIDs;
            }
            set
            {
                this._SubAbilityIDs = value;
            }
        }

        [XmlIgnore]
        public List<int> SubAbilityIdList
        {
            get
            {
                if (this._subAbilityIDs == null)
                {
                    string[] subAbilityIdTexts;
                    this._subAbilityIDs = new List<int>();
                    // Example: "12,15" gives [12, 15], and an invalid or missing string gives an
                    // empty list. int.Parse throws on any piece it cannot read, such as the empty
                    // piece in "12,,15".
                    if (XmlUtil.IsValidString(this.SubAbilityIDs) && ((subAbilityIdTexts = this.SubAbilityIDs.Split(new char[] { ',' })) != null))
                    {
                        for (int i = 0; i < subAbilityIdTexts.Length; i++)
                        {
                            this._subAbilityIDs.Add(int.Parse(subAbilityIdTexts[i]));
                        }
                    }
                }
                return this._subAbilityIDs;
            }
        }

        [XmlIgnore]
        public bool hasIcon
        {
            get
            {
                if (this._bHasIcon.HasValue)
                {
                    return this._bHasIcon.Value;
                }
                return XmlUtil.IsValidString(this.IconName);
            }
            set
            {
                this._bHasIcon = new bool?(value);
            }
        }

        [XmlIgnore]
        public bool hasText
        {
            get
            {
                return XmlUtil.IsValidString(this.TextName);
            }
        }
    }

    /// <summary>
    /// Self and opponent effect names for one ability type; SkillTable keys these by AbilityType
    /// and rejects duplicates.
    /// </summary>
    public class SkillEffectData
    {
        [XmlAttribute("AbilityType")]
        public SkillAbilityType AbilityType;
        [XmlAttribute("EffectNameSelf")]
        public string EffectNameSelf;
        [XmlAttribute("EffectNameOpponent")]
        public string EffectNameOpponent;

        /// <summary>
        /// SkillTable's Build calls this before storing each effect, so every stored name is either
        /// valid or empty.
        /// </summary>
        public void ResetInvalidStrings()
        {
            if (!XmlUtil.IsValidString(this.EffectNameSelf))
            {
                this.EffectNameSelf = string.Empty;
            }
            if (!XmlUtil.IsValidString(this.EffectNameOpponent))
            {
                this.EffectNameOpponent = string.Empty;
            }
        }
    }

    public class SkillIdleAnimationData
    {
        [XmlAttribute("Skill_ID")]
        public int Skill_ID;
        [XmlAttribute("Idle_Animation")]
        public string Idle_Animation;
    }

    /// <summary>
    /// Stored slot row: the skill equipped in one slot of one preset, mapped to database columns 1
    /// to 4.
    /// </summary>
    [DatabaseResult]
    public class SkillSlotItem
    {
        public static readonly byte StanceSkillSlotIdx = 1;
        protected ev_byte _SlotIdx;
        [DatabaseColumn(2), LitJson.JsonAttrib(Name="EquippedSkillId")]
        public short EquippedSkillId;
        [DatabaseColumn(3), LitJson.JsonAttrib(Name="SkillPresetIdx")]
        public byte SkillPresetIdx;
        [DatabaseColumn(4), LitJson.JsonAttrib(Name="IsEquipped")]
        public bool IsEquipped;

        [DatabaseColumn(1), LitJson.JsonAttrib(Name="SlotIdx")]
        public byte SlotIdx
        {
            get
            {
                return this._SlotIdx;
            }
            set
            {
                this._SlotIdx = value;
            }
        }
    }

    /// <summary>
    /// XML definition of a skill slot: whether it starts unlocked, whether it is shown, and its
    /// unlock price.
    /// </summary>
    public class SkillSlotItemData
    {
        [XmlAttribute("SlotIdx")]
        public int SlotIdx;
        [XmlAttribute("InitialUnlock")]
        public bool InitialUnlock;
        [XmlAttribute("Show")]
        public bool IsShow;
        [XmlAttribute("UnlockPriceType")]
        public string PriceType;
        [XmlAttribute("UnlockPrice")]
        public int Price;
    }
}
