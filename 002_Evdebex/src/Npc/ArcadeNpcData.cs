/*
 * Holds one NPC row read from XML attributes and turns it into the runtime objects other code
 * uses: a StatData, a VipInfo, skill items and slots, gear items and costume inventory items. Most
 * numeric combat values live in ev_int fields behind int properties, so the serializer reads and
 * writes them as plain attributes. The stat, VIP, skill and skill-slot views are built on first
 * access and then cached, so attribute changes made after that first read do not show up in them.
 * The gear and costume views are recomputed on every call. Skill, gear and costume lookups go
 * through the shared skill, gears-preset and game-item tables.
 */
namespace Evdebex.Npc
{
    using Evdebex.CostumeSet;
    using Evdebex.GameItem;
    using Evdebex.GearPreset;
    using Evdebex.Security;
    using Evdebex.Skill;
    using Evdebex.Stat;
    using Evdebex.Vip;
    using Evdebex.Xml;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class ArcadeNpcData
    {
        /// <summary>
        /// Each ev_int field below backs an int property with the matching name further down;
        /// XmlIgnore keeps the field itself out of the XML so only that property maps to the
        /// attribute.
        /// </summary>
        [XmlIgnore]
        protected ev_int _NpcID;
        [XmlIgnore]
        protected ev_int _NpcMissionID;
        [XmlAttribute("Active")]
        public bool Active;
        [XmlAttribute("Tutorial")]
        public bool isTutorial;
        [XmlAttribute("Level")]
        public int Level;
        [XmlAttribute("UnLockCondition")]
        public int UnlockCondition;
        [XmlAttribute("AutoModeCondition")]
        public int AutoModeCondition;
        [XmlIgnore]
        protected ev_int _aiID;
        [XmlIgnore]
        protected ev_int _PowerJab;
        [XmlIgnore]
        protected ev_int _PowerHook;
        [XmlIgnore]
        protected ev_int _PowerUpper;
        [XmlIgnore]
        protected ev_int _ResistJab;
        [XmlIgnore]
        protected ev_int _ResistHook;
        [XmlIgnore]
        protected ev_int _ResistUpper;
        [XmlAttribute("CombJab")]
        public int CombinationJab;
        [XmlAttribute("CombHook")]
        public int CombinationHook;
        [XmlAttribute("CombUpper")]
        public int CombinationUpper;
        [XmlAttribute("CriticalJab")]
        public int CriticalJab;
        [XmlAttribute("CriticalHook")]
        public int CriticalHook;
        [XmlAttribute("CriticalUpper")]
        public int CriticalUpper;
        [XmlIgnore]
        protected ev_int _SpeedJab;
        [XmlIgnore]
        protected ev_int _SpeedHook;
        [XmlIgnore]
        protected ev_int _SpeedUpper;
        [XmlIgnore]
        protected ev_int _Health;
        [XmlIgnore]
        protected ev_int _HealthCustom;
        [XmlIgnore]
        protected ev_int _Recovery;
        [XmlAttribute("Gloves_MainPreset_ID")]
        public int GloveMainPresetId;
        /// <summary>
        /// Comma-separated gears-preset ids, parsed again by subGlovePresets every time that
        /// property is read.
        /// </summary>
        [XmlAttribute("Gears_Preset_ID_List")]
        public string GloveSubPresetIds;
        [XmlAttribute("Skin")]
        public int EquipSkinID;
        [XmlAttribute("Hair")]
        public int EquipHairID;
        [XmlAttribute("Head")]
        public int EquipHeadID;
        [XmlAttribute("Face")]
        public int EquipFaceID;
        [XmlAttribute("Top")]
        public int EquipTopID;
        [XmlAttribute("Bottoms")]
        public int EquipBottomID;
        [XmlAttribute("Shoes")]
        public int EquipShoesID;
        [XmlAttribute("Acc")]
        public int EquipAccID;
        [XmlAttribute("Mustache")]
        public int EquipMustacheID;
        [XmlAttribute("Belt")]
        public int EquipBeltID;
        [XmlAttribute("BodyShapeType")]
        public string BodyShapeType;
        /// <summary>
        /// Keeps "unknown" when the Country attribute is absent, because the serializer only
        /// assigns fields whose attribute appears in the row.
        /// </summary>
        [XmlAttribute("Country")]
        public string Country = "unknown";
        /// <summary>
        /// Comma-separated skill ids; _skillLevelSet must hold three comma-separated ability levels
        /// per id, in the same order, for skills to parse them.
        /// </summary>
        [XmlAttribute("SkillSet")]
        public string _skillIdSet;
        [XmlAttribute("SkillSetLv")]
        public string _skillLevelSet;
        [XmlAttribute("Gestures")]
        public string Gestures;
        [XmlAttribute("Image")]
        public string ImageName;
        [XmlAttribute("Scripts")]
        public string Scripts;
        [XmlAttribute("RequireAP")]
        public int RequireAP;
        [XmlAttribute("ScenarioCutSceneID")]
        public string ScenarioCutSceneID;
        [XmlAttribute("StorytellingEnterID")]
        public int StorytellingEnterID;
        [XmlAttribute("StorytellingClearID")]
        public int StorytellingClearID;
        /// <summary>
        /// Lazy caches filled on first read by skills, skillSlots, stat and vip; nothing in this
        /// class clears them afterwards.
        /// </summary>
        [XmlIgnore]
        private List<BaseSkillItem> _skillCache;
        [XmlIgnore]
        private List<SkillSlotItem> _skillSlotCache;
        [XmlIgnore]
        private StatData _statCache;
        [XmlIgnore]
        private VipInfo _vip;
        [XmlIgnore]
        private KeyValuePair<string, int[]>[] _costumeCache;
        [XmlAttribute("CostumeSetPresetId")]
        public int CostumeSetPresetId;

        /// <summary>
        /// These properties convert implicitly between int and their ev_int backing fields, so both
        /// callers and the serializer see a plain int.
        /// </summary>
        [XmlAttribute("Idx")]
        public int NpcID
        {
            get => this._NpcID;
            set => this._NpcID = value;
        }

        [XmlAttribute("NpcMission_Idx")]
        public int NpcMissionID
        {
            get => this._NpcMissionID;
            set => this._NpcMissionID = value;
        }

        [XmlAttribute("AiIdx")]
        public int Ai_Idx
        {
            get => this._aiID;
            set => this._aiID = value;
        }

        [XmlAttribute("PowerJab")]
        public int PowerJab
        {
            get => this._PowerJab;
            set => this._PowerJab = value;
        }

        [XmlAttribute("PowerHook")]
        public int PowerHook
        {
            get => this._PowerHook;
            set => this._PowerHook = value;
        }

        [XmlAttribute("PowerUpper")]
        public int PowerUpper
        {
            get => this._PowerUpper;
            set => this._PowerUpper = value;
        }

        [XmlAttribute("ResistJab")]
        public int ResistJab
        {
            get => this._ResistJab;
            set => this._ResistJab = value;
        }

        [XmlAttribute("ResistHook")]
        public int ResistHook
        {
            get => this._ResistHook;
            set => this._ResistHook = value;
        }

        [XmlAttribute("ResistUpper")]
        public int ResistUpper
        {
            get => this._ResistUpper;
            set => this._ResistUpper = value;
        }

        [XmlAttribute("SpeedJab")]
        public int SpeedJab
        {
            get => this._SpeedJab;
            set => this._SpeedJab = value;
        }

        [XmlAttribute("SpeedHook")]
        public int SpeedHook
        {
            get => this._SpeedHook;
            set => this._SpeedHook = value;
        }

        [XmlAttribute("SpeedUpper")]
        public int SpeedUpper
        {
            get => this._SpeedUpper;
            set => this._SpeedUpper = value;
        }

        [XmlAttribute("Health")]
        public int Health
        {
            get => this._Health;
            set => this._Health = value;
        }

        [XmlAttribute("HealthCustom")]
        public int HealthCustom
        {
            get => this._HealthCustom;
            set => this._HealthCustom = value;
        }

        [XmlAttribute("Recovery")]
        public int Recovery
        {
            get => this._Recovery;
            set => this._Recovery = value;
        }

        [XmlAttribute("VIPID")]
        public int Vipid { get; set; }

        [XmlAttribute("Grade1")]
        public bool grade1 { get; set; }

        [XmlAttribute("Grade2")]
        public bool grade2 { get; set; }

        [XmlAttribute("Grade3")]
        public bool grade3 { get; set; }

        [XmlAttribute("Premium")]
        public bool Premium { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Packs the seventeen power, resist, combination, critical, speed, health and recovery
        /// values into one StatData, passing 0 as the third UpdateStat argument for each.
        /// </summary>
        [XmlIgnore]
        public StatData stat
        {
            get
            {
                // Built only once, so a stat property set after the first read (for example by a
                // later deserialization into the same object) does not change the returned
                // StatData.
                if (this._statCache == null)
                {
                    this._statCache = new StatData(0);
                    this._statCache.UpdateStat(StatType.COMBINATION_HOOK, CombinationHook, 0);
                    this._statCache.UpdateStat(StatType.COMBINATION_JAB, CombinationJab, 0);
                    this._statCache.UpdateStat(StatType.COMBINATION_UPPERCUT, CombinationUpper, 0);
                    this._statCache.UpdateStat(StatType.CRITICAL_HOOK, CriticalHook, 0);
                    this._statCache.UpdateStat(StatType.CRITICAL_JAB, CriticalJab, 0);
                    this._statCache.UpdateStat(StatType.CRITICAL_UPPERCUT, CriticalUpper, 0);
                    this._statCache.UpdateStat(StatType.HEALTH, Health, 0);
                    this._statCache.UpdateStat(StatType.POWER_HOOK, PowerHook, 0);
                    this._statCache.UpdateStat(StatType.POWER_JAB, PowerJab, 0);
                    this._statCache.UpdateStat(StatType.POWER_UPPERCUT, PowerUpper, 0);
                    this._statCache.UpdateStat(StatType.RECOVERY, Recovery, 0);
                    this._statCache.UpdateStat(StatType.RESIST_HOOK, ResistHook, 0);
                    this._statCache.UpdateStat(StatType.RESIST_JAB, ResistJab, 0);
                    this._statCache.UpdateStat(StatType.RESIST_UPPERCUT, ResistUpper, 0);
                    this._statCache.UpdateStat(StatType.SPEED_HOOK, SpeedHook, 0);
                    this._statCache.UpdateStat(StatType.SPEED_JAB, SpeedJab, 0);
                    this._statCache.UpdateStat(StatType.SPEED_UPPERCUT, SpeedUpper, 0);
                }
                return this._statCache;
            }
        }

        [XmlIgnore]
        public VipInfo vip
        {
            // Builds the VipInfo once from Vipid, the three grade flags and Premium, always
            // marking it equipped.
            get
            {
                if (this._vip == null)
                {
                    this._vip = new VipInfo();
                    // These writes go through the vip property, which now returns the _vip
                    // instance assigned just above, so the block does not run again.
                    this.vip.is_equipped = true;
                    this.vip.Vip_ID = this.Vipid;
                    this.vip.option1_unlock = this.grade1;
                    this.vip.option2_unlock = this.grade2;
                    this.vip.option3_unlock = this.grade3;
                    this.vip.premium_unlock = this.Premium;
                }
                return this._vip;
            }
        }

        [XmlIgnore]
        public List<BaseSkillItem> skills
        {
            get
            {
                if (this._skillCache == null)
                {
                    // The cache is assigned before any validation, so every early exit below
                    // leaves an empty or partly filled list cached, and later reads return it
                    // without parsing again.
                    this._skillCache = new List<BaseSkillItem>();
                    // If either string is missing, this call returns a separate empty list, while
                    // the empty cached list answers every later read.
                    if (string.IsNullOrEmpty(this._skillIdSet) || string.IsNullOrEmpty(this._skillLevelSet))
                    {
                        return new List<BaseSkillItem>();
                    }
                    string[] skillIdTexts = this._skillIdSet.Split(new char[] { ',' });
                    string[] levelTexts = this._skillLevelSet.Split(new char[] { ',' });
                    // Each id needs three level entries: ids "101,102" need at least six levels,
                    // so the five levels "1,2,3,4,5" give 2*3 = 6 > 5, which rejects the whole set
                    // and leaves the cache empty.
                    if ((skillIdTexts.Length * 3) > levelTexts.Length)
                    {
                        return this._skillCache;
                    }
                    try
                    {
                        // levelIndex moves forward by exactly three for each id, whether or not
                        // the id resolves, so every id keeps its own level triple.
                        int levelIndex = 0;
                        for (int i = 0; i < skillIdTexts.Length; i++)
                        {
                            int skillId = int.Parse(skillIdTexts[i]);
                            SkillItemData skillItemData = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillId);
                            if (skillItemData != null)
                            {
                                int level1 = 0;
                                int level2 = 0;
                                int level3 = 0;
                                // Each level is capped at the max level of the matching ability; a
                                // level text of "9" against a max of 5 gives AbilityLevel_1 = 5.
                                int maxLevel = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillItemData.AbilityId_01(0));
                                level1 = Math.Min(int.Parse(levelTexts[levelIndex++]), maxLevel);
                                maxLevel = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillItemData.AbilityId_02(0));
                                level2 = Math.Min(int.Parse(levelTexts[levelIndex++]), maxLevel);
                                maxLevel = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillItemData.AbilityId_03(0));
                                level3 = Math.Min(int.Parse(levelTexts[levelIndex++]), maxLevel);
                                this._skillCache.Add(new SkillItem
                                {
                                    Skill_ID = skillId,
                                    AbilityLevel_1 = level1,
                                    AbilityLevel_2 = level2,
                                    AbilityLevel_3 = level3
                                });
                            }
                            else
                            {
                                // Skips the level triple of an id that has no skill data, so the
                                // next id still reads its own levels.
                                levelIndex += 3;
                            }
                        }
                        return this._skillCache;
                    }
                    catch (Exception)
                    {
                        return this._skillCache;
                    }
                }
                return this._skillCache;
            }
        }

        [XmlIgnore]
        public List<SkillSlotItem> skillSlots
        {
            get
            {
                if (this._skillSlotCache == null)
                {
                    SkillPresetData normalPreset = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.NormalPreset;
                    this._skillSlotCache = new List<SkillSlotItem>();
                    // Reading skills builds the skill cache first if needed; every slot created
                    // here is marked equipped under the normal preset's index.
                    for (int i = 0; i < this.skills.Count; i++)
                    {
                        SkillSlotItem item = new SkillSlotItem();
                        BaseSkillItem skill = this.skills[i];
                        SkillItemData skillData = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill.Skill_ID);
                        // Stance skills all take the fixed stance slot; other skills get Count +
                        // 1, and Count includes earlier stance entries, so skills [stance, A, B]
                        // put A in slot 2 and B in slot 3.
                        if ((skillData != null) && (skillData.Skill_Type == SkillType.STANCE))
                        {
                            item.SlotIdx = SkillSlotItem.StanceSkillSlotIdx;
                        }
                        else
                        {
                            item.SlotIdx = (byte) (this._skillSlotCache.Count + 1);
                        }
                        item.EquippedSkillId = (short) skill.Skill_ID;
                        item.SkillPresetIdx = normalPreset.PresetIdx;
                        item.IsEquipped = true;
                        this._skillSlotCache.Add(item);
                    }
                }
                return this._skillSlotCache;
            }
        }

        /// <summary>
        /// Recomputed on every read. Returns null rather than an empty list when GloveSubPresetIds
        /// is null or empty. int.Parse throws on any entry that is not an integer, so "3,,4" throws
        /// on the empty middle entry.
        /// </summary>
        [XmlIgnore]
        public List<int> subGlovePresets
        {
            get
            {
                if (string.IsNullOrEmpty(this.GloveSubPresetIds))
                {
                    return null;
                }
                List<int> list = new List<int>();
                string[] presetIdTexts = this.GloveSubPresetIds.Split(new char[] { ',' });
                if ((presetIdTexts == null) || (presetIdTexts.Length <= 0))
                {
                    return null;
                }
                for (int i = 0; i < presetIdTexts.Length; i++)
                {
                    list.Add(int.Parse(presetIdTexts[i]));
                }
                return list;
            }
        }

        [XmlIgnore]
        public GearItem outfitGear
        {
            // Looks up the main glove preset on every read and returns its ToGloveItem result, or
            // null when GloveMainPresetId matches no preset.
            get
            {
                GearsPresetData data = Evdebex.Xml.BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(this.GloveMainPresetId);
                if (data == null)
                {
                    return null;
                }
                return data.ToGloveItem();
            }
        }

        [XmlIgnore]
        public List<GearItem> equippedGears
        {
            // Puts the main glove first when its preset exists, then each sub preset in list
            // order; ids with no preset are skipped, so the result can be empty but is never null.
            get
            {
                List<GearItem> list = new List<GearItem>();
                // outfitGear is evaluated twice here, and each evaluation does its own table
                // lookup.
                if (this.outfitGear != null)
                {
                    list.Add(this.outfitGear);
                }
                List<int> subGlovePresets = this.subGlovePresets;
                if (subGlovePresets != null)
                {
                    for (int i = 0; i < subGlovePresets.Count; i++)
                    {
                        GearsPresetData data = Evdebex.Xml.BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(subGlovePresets[i]);
                        if (data != null)
                        {
                            list.Add(data.ToGloveItem());
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Checks ids in a fixed order: main glove, skin, hair, head, face, top, bottoms, shoes,
        /// accessory, mustache, belt. Ids with no game item data are dropped. The glove entry uses
        /// the outfit gear's id, or 0 when there is no outfit gear.
        /// </summary>
        public List<InventoryItem> GetCostumeItems()
        {
            List<InventoryItem> list = new List<InventoryItem>();
            int id = 0;
            if (this.outfitGear != null)
            {
                id = this.outfitGear.id;
            }
            foreach (int costumeId in new int[] { id, this.EquipSkinID, this.EquipHairID, this.EquipHeadID, this.EquipFaceID, this.EquipTopID, this.EquipBottomID, this.EquipShoesID, this.EquipAccID, this.EquipMustacheID, this.EquipBeltID })
            {
                InventoryItem item = MakeCostumeItem(costumeId);
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null for an id the game item table has no data for, which lets GetCostumeItems
        /// drop it; otherwise the returned item carries only the id.
        /// </summary>
        private static InventoryItem MakeCostumeItem(int id)
        {
            if (GameItemTable.Instance.GetItemData(id) == null)
            {
                return null;
            }
            return new InventoryItem { id = id };
        }

        /// <summary>
        /// Zero, which is the value when the HealthCustom attribute is absent, gives false, and so
        /// does any negative value.
        /// </summary>
        [XmlIgnore]
        public bool useHealthCustom =>
            (HealthCustom > 0);

        /// <summary>
        /// Stays null until InitCostumeSetInfo is called.
        /// </summary>
        [XmlIgnore]
        public CostumeSetInfoExt CostumeSetInfoExt { get; private set; }

        /// <summary>
        /// A null argument is replaced by a default-constructed CostumeSetInfoExt, so
        /// CostumeSetInfoExt is never null after this call.
        /// </summary>
        public void InitCostumeSetInfo(CostumeSetInfoExt costumeSetInfoExt)
        {
            this.CostumeSetInfoExt = costumeSetInfoExt ?? new CostumeSetInfoExt();
        }
    }
}
