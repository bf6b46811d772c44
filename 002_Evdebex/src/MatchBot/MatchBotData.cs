/*
 * Holds one match bot's profile as read from XML attributes and turns it into the item, slot,
 * skill, stat and VIP objects the rest of the game works with. Scalar values come straight from
 * attributes, while gear, skills, clan skills and costumes are stored as IDs or comma-separated
 * strings and resolved against the gear preset, game item and skill tables. Most derived
 * properties re-parse and re-query on every access, but costumes is built once and then cached.
 * InitStat is the intended entry point after deserialization: it builds statList, calls
 * SetProfileData to fill the gear and skill lists, then creates Stats and the VIP data, so the
 * lookup tables must already be loaded.
 */
using System;
using System.Collections.Generic;
using Evdebex.AI;
using Evdebex.Clan;
using Evdebex.CostumeSet;
using Evdebex.DivisionLeague;
using Evdebex.GameItem;
using Evdebex.GearPreset;
using Evdebex.Security;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.Vip;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.MatchBot
{
    public class MatchBotData
    {

        #region xml field
        
        /// <summary>
        /// Bot key; the Division property also uses it as the ranking entry's MEMBER_IDX.
        /// </summary>
        [XmlAttribute("Botidx")]
        public int Botidx { get; set; }

        /// <summary>
        /// Combined with _leaderScore only through the Division property, which reports them as
        /// DIVISION and SCORE.
        /// </summary>
        [XmlAttribute("DivisionGrade")]
        public int _divisionGrade { get; set; }

        [XmlAttribute("LeaderScore")]
        public int _leaderScore { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("GoldMin")]
        public long GoldMin { get; set; }

        [XmlAttribute("GoldMax")]
        public long GoldMax { get; set; }

        [XmlAttribute("Level")]
        public int Level { get; set; }

        [XmlAttribute("ThumbnailURL")]
        public string ThumbnailURL { get; set; }

        [XmlAttribute("NationalityType")]
        public string NationailityType { get; set; }

        /// <summary>
        /// Key into the gear preset table for the main glove, read by equippedGlove,
        /// equippedSubGears and SetProfileData. The int value passes to and from the ev_int backing
        /// field through implicit conversions.
        /// </summary>
        [XmlAttribute("Glove_MainPreset_ID")]
        public int GloveMainPresetId
        {
            get
            {
                return _GloveMainPresetId;
            }
            set
            {
                _GloveMainPresetId = value;
            }
        }
        protected ev_int _GloveMainPresetId;

        /// <summary>
        /// Comma-separated gear preset IDs such as "101,102", parsed by subGlovePresets; the
        /// backing field is an ev_string reached through implicit conversions.
        /// </summary>
        [XmlAttribute("Gears_Preset_ID_List")]
        public string GloveSubPresetIds
        {
            get
            {
                return _GloveSubPresetIds;
            }
            set
            {
                _GloveSubPresetIds = value;
            }
        }
        protected ev_string _GloveSubPresetIds;

        /// <summary>
        /// Comma-separated skill IDs; skills and SetProfileData read it together with
        /// _skillSetLevel.
        /// </summary>
        [XmlAttribute("SkillSet")]
        public string _skillSet;

        /// <summary>
        /// Ability levels, three per skill and in the same order as _skillSet: skill n uses entries
        /// 3n, 3n+1 and 3n+2.
        /// </summary>
        [XmlAttribute("SkillSetLv")]
        public string _skillSetLevel;

        /// <summary>
        /// Matched against CostumeSetIdx in MatchBotTable.CostumeItems when costumes is first read.
        /// </summary>
        [XmlAttribute("CostumeSetIdx")]
        public int CostumeIdx;

        [XmlAttribute("IsShow")]
        public bool IsShow;

        [XmlAttribute("CostumeSetPresetId")]
        public int CostumeSetPresetId;

        /// <summary>
        /// Copied to vip.Vip_ID by InitStat; 0 leaves viplist empty.
        /// </summary>
        [XmlAttribute("VIPID")]
        public int Vipid { get; set; }

        /// <summary>
        /// Grade1 to Grade3 and Premium become the VIP option and premium unlock flags in InitStat.
        /// </summary>
        [XmlAttribute("Grade1")]
        public bool grade1 { get; set; }

        [XmlAttribute("Grade2")]
        public bool grade2 { get; set; }

        [XmlAttribute("Grade3")]
        public bool grade3 { get; set; }

        [XmlAttribute("Premium")]
        public bool Premium { get; set; }

        [XmlAttribute("AiStyle")]
        public string AiStyle { get; set; }

        /// <summary>
        /// The seventeen stat attributes from PowerJab through Recovery are copied, in one fixed
        /// order, into both statList and Stats by InitStat.
        /// </summary>
        [XmlAttribute("PowerJab")]
        public int PowerJab { get; set; }

        [XmlAttribute("PowerHook")]
        public int PowerHook { get; set; }

        [XmlAttribute("PowerUppercut")]
        public int PowerUppercut { get; set; }

        [XmlAttribute("ResistJab")]
        public int ResistJab { get; set; }

        [XmlAttribute("ResistHook")]
        public int ResistHook { get; set; }

        [XmlAttribute("ResistUppercut")]
        public int ResistUppercut { get; set; }

        [XmlAttribute("CombinationJab")]
        public int CombinationJab { get; set; }

        [XmlAttribute("CombinationHook")]
        public int CombinationHook { get; set; }

        [XmlAttribute("CombinationUppercut")]
        public int CombinationUppercut { get; set; }

        [XmlAttribute("CriticalJab")]
        public int CriticalJab { get; set; }

        [XmlAttribute("CriticalHook")]
        public int CriticalHook { get; set; }

        [XmlAttribute("CriticalUppercut")]
        public int CriticalUppercut { get; set; }

        [XmlAttribute("SpeedJab")]
        public int SpeedJab { get; set; }

        [XmlAttribute("SpeedHook")]
        public int SpeedHook { get; set; }

        [XmlAttribute("SpeedUppercut")]
        public int SpeedUppercut { get; set; }

        [XmlAttribute("Health")]
        public int Health { get; set; }

        [XmlAttribute("Recovery")]
        public int Recovery { get; set; }

        /// <summary>
        /// Clan skill IDs in the same comma format as _skillSet, paired with _clanSkillSetLevel
        /// three levels per skill.
        /// </summary>
        [XmlAttribute("ClanSkillSet")]
        public string _clanSkillSet;

        [XmlAttribute("ClanSkillSetLv")]
        public string _clanSkillSetLevel;

        [XmlAttribute("SuperRich_House")]
        public int SuperRich_House = 0;

        [XmlAttribute("SuperRich_Vehicle")]
        public int SuperRich_Vehicle = 0;

        [XmlAttribute("SuperRich_Staff")]
        public int SuperRich_Staff = 0;

        [XmlAttribute("ProfileData_Message")]
        public string ProfileData_Message;

        /// <summary>
        /// Passed on as the side value of the attack preference from GetDefaultAttackPreference.
        /// </summary>
        [XmlAttribute("Preference_Direction")]
        public int Preference_Direction;

        [XmlAttribute("Preference_Jab")]
        public int Preference_Jab;

        [XmlAttribute("Preference_Hook")]
        public int Preference_Hook;

        [XmlAttribute("Preference_Uppercut")]
        public int Preference_Uppercut;

        [XmlAttribute("Preference_CountJab")]
        public int Preference_CountJab;

        [XmlAttribute("Preference_CountHook")]
        public int Preference_CountHook;

        [XmlAttribute("Preference_CountUppercut")]
        public int Preference_CountUppercut;

        [XmlAttribute("Preference_JabJab")]
        public int Preference_JabJab;

        [XmlAttribute("Preference_JabHook")]
        public int Preference_JabHook;

        [XmlAttribute("Preference_JabUppercut")]
        public int Preference_JabUppercut;

        [XmlAttribute("Preference_HookJab")]
        public int Preference_HookJab;

        [XmlAttribute("Preference_HookHook")]
        public int Preference_HookHook;

        [XmlAttribute("Preference_HookUppercut")]
        public int Preference_HookUppercut;

        [XmlAttribute("Preference_UppercutJab")]
        public int Preference_UppercutJab;

        [XmlAttribute("Preference_UppercutHook")]
        public int Preference_UppercutHook;

        [XmlAttribute("Preference_UppercutUppercut")]
        public int Preference_UppercutUppercut;

        #endregion

        #region only profile data

        /// <summary>
        /// Stays null until InitStat runs; only this class assigns it.
        /// </summary>
        [XmlIgnore]
        public StatData Stats { get; private set; }

        [XmlIgnore]
        public DivisionRankingItem Division
        {
            get
            {
                return new DivisionRankingItem() { DIVISION = _divisionGrade, SCORE = _leaderScore, MEMBER_IDX = Botidx };
            }
        }

        /// <summary>
        /// Filled by InitStat from Vipid and the grade flags; null before that.
        /// </summary>
        public VipInfo vip;

        [XmlIgnore]
        public GearItem equippedGlove
        {
            get
            {
                GearsPresetData glovePreset = BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(GloveMainPresetId);
                if (glovePreset != null)
                {
                    return glovePreset.ToGloveItem();
                }
                return null;
            }
        }

        public GearSlotItem GearSlot;

        /// <summary>
        /// Filled by SetProfileData only while it is null, with the main glove first and then each
        /// sub preset that resolves.
        /// </summary>
        [XmlIgnore]
        public List<GearItem> gearitemlist;

        /// <summary>
        /// Slot assignments built by SetProfileData; an empty list counts as missing and is
        /// rebuilt.
        /// </summary>
        public List<GearSlotItem> gearSlotlist;


        public List<VipInfo> viplist;
        
        /// <summary>
        /// Resolves the preset IDs into gear items, gear slots and skill slots; it is called from
        /// InitStat after the stat list is built. Each of the three lists is created only when
        /// missing, so a list already set by a caller is kept.
        /// </summary>
        public void SetProfileData()
        {
            GearsPresetData mainGearPreset = BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(GloveMainPresetId);
            // Parsed once here and reused by both loops below, since subGlovePresets allocates and
            // parses anew on each read.
            List<int> subGearPresetList = subGlovePresets;
            // Only a null list triggers the build; a list assigned earlier is kept, even an empty
            // one.
            if (gearitemlist == null)
            {
                this.gearitemlist = new List<GearItem>();
                if (mainGearPreset != null)
                {
                    gearitemlist.Add(mainGearPreset.ToGloveItem());
                }
                if (subGearPresetList != null)
                {
                    for (int i = 0; i < subGearPresetList.Count; ++i)
                    {
                        GearsPresetData gearPreset = BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(subGearPresetList[i]);
                        if (gearPreset != null)
                        {
                            gearitemlist.Add(gearPreset.ToGloveItem());
                        }
                    }
                }
            }

            // Unlike gearitemlist, the slot list is rebuilt when it is null or empty.
            if (gearSlotlist == null || gearSlotlist.Count == 0)
            {
                if (gearSlotlist != null)
                    gearSlotlist.Clear();
                gearSlotlist = new List<GearSlotItem>();

                if (mainGearPreset != null)
                {
                    GearSlotItem mainGearSlot = new GearSlotItem();
                    mainGearSlot.GloveSn = mainGearPreset.ToGloveItem().sn;
                    // Slot numbers start at 2 and follow the list count, so the main glove always
                    // gets slot 2 when it resolves.
                    mainGearSlot.SlotIdx = (byte)(gearSlotlist.Count + 2);
                    mainGearSlot.MainSlot = true;
                    gearSlotlist.Add(mainGearSlot);
                }

                int armorCount = 0;
                if (subGearPresetList != null)
                {
                    for (int i = 0; i < subGearPresetList.Count; ++i)
                    {
                        GearsPresetData gearPreset = BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(subGearPresetList[i]);
                        if (gearPreset != null)
                        {
                            GearSlotItem gearSlot = new GearSlotItem();
                            gearSlot.GloveSn = gearPreset.ToGloveItem().sn;

                            GearItemData gearItemData = GameItemTable.Instance.GetGear(gearPreset.ToGloveItem().id);
                            // Default slot is count plus 2. With a main glove and sub presets
                            // [glove, armor, armor], the slots come out 2, 3, 5, 6: the glove
                            // takes 3 from the count, and the armor rule below overrides the
                            // others.
                            gearSlot.SlotIdx = (byte)(gearSlotlist.Count + 2);

                            // When the gear item data is missing the entry is treated as non-armor
                            // and keeps the count-based slot.
                            if (gearItemData != null && GearItemType.ARMOR == gearItemData.gearItemType)
                            {
                                // The first armor piece found goes to slot 5, and every later one
                                // goes to slot 6.
                                if (armorCount == 0)
                                    gearSlot.SlotIdx = 5; // 하의
                                else
                                    gearSlot.SlotIdx = 6; // 신발

                                ++armorCount;
                            }

                            gearSlot.MainSlot = false;
                            gearSlotlist.Add(gearSlot);
                        }
                    }
                }
            }

            // Skill slots are also rebuilt only when the list is null or empty; when skills
            // returns null, the result is an empty list.
            if (skillslotlist == null || skillslotlist.Count == 0)
            {
                if (skillslotlist != null)
                    skillslotlist.Clear();
                skillslotlist = new List<SkillSlotItem>();

                List<SkillItem> equipSkillList = skills;

                if (equipSkillList != null)
                {
                    foreach (SkillItem item in equipSkillList)
                    {
                        SkillSlotItem equipskillInfo = new SkillSlotItem();

                        // Skill_ID is narrowed to short for the slot record.
                        equipskillInfo.EquippedSkillId = (short)(item.Skill_ID);
                        equipskillInfo.IsEquipped = true;
                        // Every bot skill is placed in preset 2, and slots are numbered from 2 in
                        // the order of _skillSet, giving 2, 3, 4 for three resolved skills.
                        equipskillInfo.SkillPresetIdx = 2;
                        equipskillInfo.SlotIdx = (byte)(skillslotlist.Count + 2);
                        skillslotlist.Add(equipskillInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Cache for costumes; once assigned, later reads return it without looking anything up
        /// again.
        /// </summary>
        [XmlIgnore]
        private List<InventoryItem> _costumes;

        [XmlIgnore]
        public List<InventoryItem> costumes
        {
            get
            {
                if (_costumes == null)
                {
                    _costumes = new List<InventoryItem>();

                    MatchBotCostumeSetData costumeData = MatchBotTable.CostumeItems.Find(o => o.CostumeSetIdx == CostumeIdx);
                    // When no set matches, the empty list is already cached, so later reads return
                    // it without searching again.
                    if (costumeData == null)
                    {
                        return _costumes;
                    }

                    for (int i = 0; i < costumeData.Items.Count; ++i)
                    {
                        // The item data is cast to CostumeItemData to read its itemID.
                        CostumeItemData costumeItem = GameItemTable.Instance.GetItemData(costumeData.Items[i]) as CostumeItemData;
                        _costumes.Add(
                            new InventoryItem()
                            {
                                id = costumeItem.itemID,
                                sn = 0,
                            });
                    }
                }

                return _costumes;
            }
        }

        [XmlIgnore]
        public List<int> subGlovePresets
        {
            get
            {
                if(string.IsNullOrEmpty(GloveSubPresetIds))
                {
                    return null;
                }

                List<int> ids = new List<int>();
                string[] strIds = GloveSubPresetIds.Split(',');
                if(strIds != null && strIds.Length > 0)
                {
                    for (int i = 0; i < strIds.Length; ++i)
                    {
                        ids.Add(int.Parse(strIds[i]));
                    }

                    return ids;
                }

                return null;
            }
        }

        [XmlIgnore]
        public List<GearItem> equippedSubGears
        {
            get
            {
                List<int> glovePreset = subGlovePresets;
                List<GearItem> items = new List<GearItem>();

                GearsPresetData mainPresetData = BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(GloveMainPresetId);
                if (mainPresetData != null)
                {
                    items.Add(mainPresetData.ToGloveItem());
                }

                if (glovePreset != null)
                {
                    for (int i = 0; i < glovePreset.Count; ++i)
                    {
                        GearsPresetData presetData = BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>.Instance.Get(glovePreset[i]);
                        if(presetData != null)
                        {
                            items.Add(presetData.ToGloveItem());
                        }
                    }

                    // When a sub preset list exists, it returns the list even if no preset
                    // resolved and the list is empty.
                    return items;

                }else if(items.Count > 0)
                {
                    return items;
                }

                // Null only when there are no sub presets and the main glove did not resolve.
                return null;
            }
        }


        [XmlIgnore]
        public List<SkillItem> skills
        {
            get
            {
                if (string.IsNullOrEmpty(_skillSet))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_skillSetLevel))
                {
                    return null;
                }

                List<SkillItem> skillItem = new List<SkillItem>();

                string[] skillSplit = _skillSet.Split(',');
                string[] skillLevelSplit = _skillSetLevel.Split(',');

                // Needs at least three level entries per skill ID: "10,20" with five levels gives
                // 6 > 5 and returns null. Extra levels beyond three per skill are ignored.
                if(skillSplit.Length * 3 > skillLevelSplit.Length)
                {
                    return null;
                }

                try
                {
                    int lvCnt = 0;
                    for (int i = 0; i < skillSplit.Length; ++i)
                    {
                        int skillId = int.Parse(skillSplit[i]);
                        SkillItemData skillData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillId);

                        // An ID with no skill data still uses up its three level entries, so later
                        // skills stay aligned with their own triples.
                        if(skillData == null)
                        {
                            lvCnt += 3;
                            continue;
                        }

                        int statLv1 = 0;
                        int statLv2 = 0;
                        int statLv3 = 0;

                        int maxAbilityLv = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillData.AbilityId_01());
                        // Each level is capped at its ability's maximum level: a stored 7 against
                        // a maximum of 5 gives 5.
                        statLv1 = Math.Min(int.Parse(skillLevelSplit[lvCnt++]), maxAbilityLv);

                        maxAbilityLv = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillData.AbilityId_02());
                        statLv2 = Math.Min(int.Parse(skillLevelSplit[lvCnt++]), maxAbilityLv);

                        maxAbilityLv = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillData.AbilityId_03());
                        statLv3 = Math.Min(int.Parse(skillLevelSplit[lvCnt++]), maxAbilityLv);

                        skillItem.Add(
                            new SkillItem()
                            {
                                Skill_ID = skillId,
                                AbilityLevel_1 = statLv1,
                                AbilityLevel_2 = statLv2,
                                AbilityLevel_3 = statLv3,
                            });
                    }

                    return skillItem;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        [XmlIgnore]
        public CostumeSetInfoExt CostumeSetInfoExt { get; private set; }

        #endregion

        #region managing method

        [XmlIgnore]
        public List<StatItem> statList { get; private set; }
        
        /// <summary>
        /// Builds a new list of seventeen entries, one per stat attribute, from PowerJab through
        /// Recovery in a fixed order.
        /// </summary>
        public void InitStatList()
        {
            statList = new List<StatItem>();

            statList.Add(new StatItem()
            {
                STAT_ID = StatType.POWER_JAB,
                STAT_LEVEL = PowerJab
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.POWER_HOOK,
                STAT_LEVEL = PowerHook
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.POWER_UPPERCUT,
                STAT_LEVEL = PowerUppercut
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.RESIST_JAB,
                STAT_LEVEL = ResistJab
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.RESIST_HOOK,
                STAT_LEVEL = ResistHook
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.RESIST_UPPERCUT,
                STAT_LEVEL = ResistUppercut
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.COMBINATION_JAB,
                STAT_LEVEL = CombinationJab
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.COMBINATION_HOOK,
                STAT_LEVEL = CombinationHook
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.COMBINATION_UPPERCUT,
                STAT_LEVEL = CombinationUppercut
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.CRITICAL_JAB,
                STAT_LEVEL = CriticalJab
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.CRITICAL_HOOK,
                STAT_LEVEL = CriticalHook
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.CRITICAL_UPPERCUT,
                STAT_LEVEL = CriticalUppercut
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.SPEED_JAB,
                STAT_LEVEL = SpeedJab
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.SPEED_HOOK,
                STAT_LEVEL = SpeedHook
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.SPEED_UPPERCUT,
                STAT_LEVEL = SpeedUppercut
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.HEALTH,
                STAT_LEVEL = Health
            });
            statList.Add(new StatItem()
            {
                STAT_ID = StatType.RECOVERY,
                STAT_LEVEL = Recovery
            });
        }
        
        /// <summary>
        /// Prepares the bot for use. It builds the stat list, resolves gear and skills through
        /// SetProfileData, then creates Stats and the VIP data. Calling it again rebuilds statList,
        /// Stats, vip and viplist, but the gear and skill lists built earlier are kept.
        /// </summary>
        public void InitStat()
        {
            InitStatList();

            SetProfileData();

            // Each UpdateStat call below feeds one attribute value into the new StatData, in the
            // same order as InitStatList.
            Stats = new StatData(1);
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.POWER_JAB,
                STAT_LEVEL = PowerJab
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.POWER_HOOK,
                STAT_LEVEL = PowerHook
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.POWER_UPPERCUT,
                STAT_LEVEL = PowerUppercut
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.RESIST_JAB,
                STAT_LEVEL = ResistJab
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.RESIST_HOOK,
                STAT_LEVEL = ResistHook
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.RESIST_UPPERCUT,
                STAT_LEVEL = ResistUppercut
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.COMBINATION_JAB,
                STAT_LEVEL = CombinationJab
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.COMBINATION_HOOK,
                STAT_LEVEL = CombinationHook
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.COMBINATION_UPPERCUT,
                STAT_LEVEL = CombinationUppercut
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.CRITICAL_JAB,
                STAT_LEVEL = CriticalJab
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.CRITICAL_HOOK,
                STAT_LEVEL = CriticalHook
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.CRITICAL_UPPERCUT,
                STAT_LEVEL = CriticalUppercut
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.SPEED_JAB,
                STAT_LEVEL = SpeedJab
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.SPEED_HOOK,
                STAT_LEVEL = SpeedHook
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.SPEED_UPPERCUT,
                STAT_LEVEL = SpeedUppercut
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.HEALTH,
                STAT_LEVEL = Health
            });
            Stats.UpdateStat(new StatItem()
            {
                STAT_ID = StatType.RECOVERY,
                STAT_LEVEL = Recovery
            });

            // The VIP entry is always marked equipped and always assigned, even when Vipid is 0.
            vip = new VipInfo();
            vip.is_equipped = true;
            vip.Vip_ID = Vipid;
            vip.option1_unlock = grade1;
            vip.option2_unlock = grade2;
            vip.option3_unlock = grade3;
            vip.premium_unlock = Premium;

            viplist = new List<VipInfo>();

            // A zero Vip_ID leaves viplist empty, while vip itself still holds the entry.
            if (vip.Vip_ID != 0)
                viplist.Add(vip);
        }

        /// <summary>
        /// Filled by SetProfileData; a caller may assign it first, and a non-empty list is then
        /// kept.
        /// </summary>
        public List<SkillSlotItem> skillslotlist;

        /// <summary>
        /// Stores the given object as-is in CostumeSetInfoExt.
        /// </summary>
        public void InitCostumeSetInfo(CostumeSetInfoExt costumeSetInfoExt)
        {
            CostumeSetInfoExt = costumeSetInfoExt;
        }

        public AiAttackData GetDefaultAttackPreference()
        {
            // Returns null when jab, hook and uppercut are all 0; a nonzero direction alone does
            // not produce a preference.
            if (Preference_Jab == 0 && Preference_Hook == 0 && Preference_Uppercut == 0)
            {
                return null;
            }

            return new AiAttackData()
            {
                side = Preference_Direction,
                jab = Preference_Jab,
                hook = Preference_Hook,
                uppercut = Preference_Uppercut,
            };
        }

        #endregion

        #region clan

        [XmlIgnore]
        public List<ClanSkillItem> clanSkills
        {
            get
            {
                if (string.IsNullOrEmpty(_clanSkillSet))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_clanSkillSetLevel))
                {
                    return null;
                }

                List<ClanSkillItem> clanSkillItem = new List<ClanSkillItem>();

                string[] skillSplit = _clanSkillSet.Split(',');
                string[] skillLevelSplit = _clanSkillSetLevel.Split(',');

                if (skillSplit.Length * 3 > skillLevelSplit.Length)
                {
                    return null;
                }

                try
                {
                    int lvCnt = 0;
                    for (int i = 0; i < skillSplit.Length; ++i)
                    {
                        int skillId = int.Parse(skillSplit[i]);
                        SkillItemData skillData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillId);

                        // Skipping the triple keeps the levels of later clan skills aligned when
                        // an ID is unknown or is not a clan skill.
                        if (skillData == null || !skillData.IsClanSkill())
                        {
                            lvCnt += 3;
                            continue;
                        }

                        int statLv1 = 0;
                        int statLv2 = 0;
                        int statLv3 = 0;

                        int maxAbilityLv = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillData.AbilityId_01());
                        statLv1 = Math.Min(int.Parse(skillLevelSplit[lvCnt++]), maxAbilityLv);

                        maxAbilityLv = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillData.AbilityId_02());
                        statLv2 = Math.Min(int.Parse(skillLevelSplit[lvCnt++]), maxAbilityLv);

                        maxAbilityLv = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(skillData.AbilityId_03());
                        statLv3 = Math.Min(int.Parse(skillLevelSplit[lvCnt++]), maxAbilityLv);

                        clanSkillItem.Add(
                            new ClanSkillItem()
                            {
                                Skill_ID = skillId,
                                AbilityLevel_1 = statLv1,
                                AbilityLevel_2 = statLv2,
                                AbilityLevel_3 = statLv3,
                            });
                    }

                    return clanSkillItem;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        #endregion

    }
}
