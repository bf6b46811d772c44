/*
 * Builds and serves skill lookup data from a deserialized SkillContainer. Build first groups
 * ability rows by Ability_ID and sorts each group by Level, then parses each skill's three
 * comma-separated ability strings. It then indexes buffs, idle animations, skills and effects by
 * id, rejecting duplicates, checks referenced ability ids against the grouped rows, checks that
 * clan unlocks point at clan skills, and requires an ABSENCE preset. The first failure appends a
 * message and returns false, and whatever was cached up to that point stays cached. Link and
 * advantage answers are worked out per stance and skill pair on first request and then memoized
 * until Release clears every cache.
 */
using Evdebex.Xml;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex.Security;
using Evdebex.Clan;
using System.Linq;

namespace Evdebex.Skill
{
    /// <summary>
    /// Skill definitions keyed by Skill_ID in the base items dictionary; other code reaches the
    /// table through BaseTable's Instance.
    /// </summary>
    public class SkillTable : BaseTable<int, SkillItemData, SkillContainer, SkillTable>
    {
        /// <summary>
        /// Maps Ability_ID to every level row of that ability; after Build each list is in
        /// ascending Level order.
        /// </summary>
        private Dictionary<int, List<SkillAbilityItemData>> _skillAbilityCache = new Dictionary<int, List<SkillAbilityItemData>>();
        private Dictionary<int, BuffItemData> _buffCache = new Dictionary<int, BuffItemData>();
        private Dictionary<int, SkillIdleAnimationData> _skillIdleAnimationCache = new Dictionary<int, SkillIdleAnimationData>();
        private Dictionary<SkillAbilityType, SkillEffectData> _effectTable = new Dictionary<SkillAbilityType, SkillEffectData>();
        /// <summary>
        /// Skill_IDs whose Category is not INVALID, exposed as useSkillID; Build only appends to it
        /// and Release empties it.
        /// </summary>
        private List<int>  _UsingSkills = new List<int>();

        /// <summary>
        /// Keyed by each row's Type (the SkillSpecial_Character attribute) and looked up with a
        /// skill's Skill_SpecialCharacter.
        /// </summary>
        private Dictionary<string, SkillSpecialItemData> specialTable = new Dictionary<string, SkillSpecialItemData>();
        readonly public string LUCKYPUNCH = "LUCKYPUNCH";
        readonly public string GROGGYHUNT = "GROGGYHUNT";
        readonly public string STAMANABURNING = "STAMANABURNING";
        readonly public string COUNTERMASTER = "COUNTERMASTER";

        /// <summary>
        /// 연계, 우세 조건 테이블
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> linkSkills = new Dictionary<int, Dictionary<int, bool>>();
        /// <summary>
        /// Memo for IsAdvantageType, keyed by stance id and then skill id; false results are stored
        /// too.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> advantageSkills = new Dictionary<int, Dictionary<int, bool>>();

        /// <summary>
        /// 뽝이 대미지
        /// </summary>
        private Dictionary<SkillAbilityType, SkillDamageData> damages = new Dictionary<SkillAbilityType, SkillDamageData>();
        /// <summary>
        /// These list properties stay null until a Build succeeds far enough to assign them from
        /// the container.
        /// </summary>
        public List<SkillItemData> Skills { get; private set; }
        public List<SkillAbilityItemData> SkillAbilities { get; private set; }
        public List<BuffItemData> Buffs { get; private set; }
        public List<SkillSlotItemData> Slots { get; private set; }

        public List<SkillPresetData> SkillPresetList { get; private set;}
        public List<ClanSkillUnlockData> ClanSkillUnlockList { get; private set; }

        public List<int> useSkillID { get { return _UsingSkills; } }

        public SkillPresetData AbsensePreset { get; private set; }
        public SkillPresetData NormalPreset { get; private set; }

        /// <summary>
        /// Skills, SkillAbilities and Buffs are the container's own lists, so clearing them empties
        /// those lists as well. Slots, the preset list, the clan unlock list and the two preset
        /// properties are left as they are.
        /// </summary>
        public override void Release()
        {
            items.Clear();

            if (Skills != null)
            {
                Skills.Clear();
            }
            if (SkillAbilities != null)
            {
                SkillAbilities.Clear();
            }
            if (Buffs != null)
            {
                Buffs.Clear();
            }
            if (_skillAbilityCache != null)
            {
                _skillAbilityCache.Clear();
            }

            if (_buffCache != null)
            {
                _buffCache.Clear();
            }
            if (_skillIdleAnimationCache != null)
            {
                _skillIdleAnimationCache.Clear();
            }
            if(_effectTable != null)
            {
                _effectTable.Clear();
            }
            if(useSkillID != null)
            {
                useSkillID.Clear();
            }
            if (specialTable != null)
            {
                specialTable.Clear();
            }
            if (linkSkills != null)
            {
                linkSkills.Clear();
            }
            if(advantageSkills != null)
            {
                advantageSkills.Clear();
            }
            if(damages != null)
            {
                damages.Clear();
            }
        }

        protected override bool Build(ref string message, SkillContainer container, bool checkValidity)
        {

            // Abilities are grouped first because the per-skill check further down looks ability
            // ids up in this cache.
            foreach(SkillAbilityItemData oSkillAbilityData in container.SkillAbilities)
            {
                // Example: rows (501, level 2) and then (501, level 1) give
                // _skillAbilityCache[501] = [level 2, level 1], which the sort below reorders to
                // [level 1, level 2].
                if( _skillAbilityCache.ContainsKey(oSkillAbilityData.Ability_ID) == true)
                {
                    _skillAbilityCache[oSkillAbilityData.Ability_ID].Add(oSkillAbilityData);
                }
                else
                {
                    _skillAbilityCache.Add(oSkillAbilityData.Ability_ID, new List<SkillAbilityItemData>());
                    _skillAbilityCache[oSkillAbilityData.Ability_ID].Add(oSkillAbilityData);
                }
            }

            foreach(SkillItemData oSkillItem in container.Skills)
            {
                // Fills each skill's three ability id lists from their strings. A null string
                // fails the build, and a piece int.Parse rejects throws out of Build.
                if(ParseSubAbilityList(oSkillItem.strAbilityId_01, oSkillItem.listAbilityId_1) == false)
                {
                    message += string.Format("Build Failed : {0} - listAbilityId_1 parseError\n", oSkillItem.strAbilityId_01);
                    return false;
                }

                if(ParseSubAbilityList(oSkillItem.strAbilityId_02, oSkillItem.listAbilityId_2) == false)
                {
                    message += string.Format("Build Failed : {0} - listAbilityId_2 parseError\n", oSkillItem.strAbilityId_02);
                    return false;
                }

                if(ParseSubAbilityList(oSkillItem.strAbilityId_03, oSkillItem.listAbilityId_3) == false)
                {
                    message += string.Format("Build Failed : {0} - listAbilityId_3 parseError\n", oSkillItem.strAbilityId_03);
                    return false;
                }
            }

            // Sorting after grouping puts each ability's rows in ascending Level whatever their
            // XML order; List.Sort is not stable, so rows with equal levels keep no fixed order.
            var Enumerator = _skillAbilityCache.GetEnumerator();
            while( Enumerator.MoveNext() == true)
            {
                Enumerator.Current.Value.Sort((o1, o2) => o1.Level.CompareTo(o2.Level));
            }

            foreach (BuffItemData buffItemData in container.Buffs)
            {
                // A repeated BuffID stops the build; buffs added before it stay in the cache.
                if (_buffCache.ContainsKey(buffItemData.BuffID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Buff_ID:{0} is Duplicate!]\n", buffItemData.BuffID);
                    return false;
                }

                _buffCache.Add(buffItemData.BuffID, buffItemData);
            }

            foreach (SkillIdleAnimationData skillIdleAnimationData in container.IdleAnimations)
            {
                if (_skillIdleAnimationCache.ContainsKey(skillIdleAnimationData.Skill_ID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Skill Animation ID:{0} is Duplicate!]\n", skillIdleAnimationData.Skill_ID);
                    return false;
                }

                _skillIdleAnimationCache.Add(skillIdleAnimationData.Skill_ID, skillIdleAnimationData);
            }

            foreach (SkillItemData oSkillItemData in container.Skills)
            {
                // Exists checks items, which already holds every earlier skill, so a repeated
                // Skill_ID fails here.
                if(Exists(oSkillItemData.Skill_ID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Skill_ID:{0} is Duplicate!]\n", oSkillItemData.Skill_ID);
                    return false;
                }

                int nErrorID = 0;
                // A slot whose first id is -1 is skipped; otherwise every id in that slot must
                // have rows in the ability cache, and the first missing id is reported through
                // nErrorID.
                if (oSkillItemData.AbilityId_01(0) != -1 && CheckAbilityIdInCache_1(oSkillItemData, 0, out nErrorID ) == false )
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause : Not Found Ability01({0}), Skill ID : {1}", nErrorID, oSkillItemData.Skill_ID);
                    return false;
                }

                if (oSkillItemData.AbilityId_02(0) != -1 && CheckAbilityIdInCache_2(oSkillItemData, 1, out nErrorID) == false)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause : Not Found Ability02({0}), Skill ID : {1}", nErrorID, oSkillItemData.Skill_ID);
                    return false;
                }

                if (oSkillItemData.AbilityId_03(0) != -1 && CheckAbilityIdInCache_3(oSkillItemData, 2, out nErrorID) == false)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause : Not Found Ability03({0}), Skill ID : {1}", nErrorID, oSkillItemData.Skill_ID);
                    return false;
                }

                items.Add(oSkillItemData.Skill_ID, oSkillItemData);
            }

            foreach(SkillEffectData oEffectData in container.Effects)
            {
                if(_effectTable.ContainsKey(oEffectData.AbilityType))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Skill Effect:{0} is Duplicate!]\n", oEffectData.AbilityType);
                    return false;
                }
                // Names are cleaned before the effect is stored, so GetSkillEffect hands out valid
                // names or empty ones.
                oEffectData.ResetInvalidStrings();
                _effectTable.Add(oEffectData.AbilityType, oEffectData);
            }

            foreach ( ClanSkillUnlockData unlockSkill in container.ClanSkillUnlockList )
            {
                // Each clan unlock entry must name a skill in the container for which IsClanSkill
                // returns true; otherwise the build fails.
                if(container.Skills.Find(obj => obj.Skill_ID == unlockSkill.ClanSkillId &&
                                                obj.IsClanSkill()) == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: not ClanSkill!!!! skillID:{0} is Duplicate!]\n", unlockSkill.ClanSkillId);
                    return false;
                }
            }

            // This is the container's list itself, not a copy.
            Skills = container.Skills;
            
            foreach (SkillItemData skillData in Skills)
            {
                if (skillData.Category != SkillCategoryType.INVALID)
                {                    
                    useSkillID.Add(skillData.Skill_ID);
                }
            }

            Slots = container.Slots;
            Buffs = container.Buffs;
            SkillPresetList = container.skillPresetDataList;
            ClanSkillUnlockList = container.ClanSkillUnlockList;

            // Find returns the first match: the first ABSENCE preset, and the first NORMAL preset
            // whose price is 0. Only a missing ABSENCE preset fails the build; NormalPreset may
            // stay null.
            AbsensePreset = SkillPresetList.Find(o => (o.PresetType == SkillPresetType.ABSENCE));
            NormalPreset = SkillPresetList.Find(o => ((o.PresetType == SkillPresetType.NORMAL) && o.InitialUnlock));

            if (null == AbsensePreset)
            {
                message += string.Format("Build Failed : {0}\n", XmlFileName);
                message += string.Format("  [Cause: Can't find AbsensePreset Setting]\n");
                return false;
            }

            // These are the same objects held in _buffCache, so cleaning them here also affects
            // what GetBuffItemData returns.
            foreach (BuffItemData buffItemData in Buffs)
            {
                buffItemData.ResetInvalidStrings();
            }

            // Damage rows are optional. ToDictionary throws on a repeated AbilityType, and the
            // Specials conversion below throws on a repeated or null Type.
            if(container.Damages != null)
            {
                damages = container.Damages.ToDictionary(p => p.AbilityType, p => p);
            }

            SkillAbilities = container.SkillAbilities;
            specialTable = container.Specials.ToDictionary(p => p.Type, p => p);

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, Count);;
            return true;
        }

        /// <summary>
        /// Clears the caller's list, then adds only the positive ids, in order; zero and negative
        /// ids are dropped. Example: "501,0,-1,502" gives [501, 502]. A null src returns false, and
        /// a piece int.Parse rejects throws FormatException.
        /// </summary>
        private bool ParseSubAbilityList(string src, List<ev_int> lst)
        {
            if(src == null)
            {
                return false;
            }

            if(lst == null)
            {
                lst = new List<ev_int>();
            }
            else
            {
                lst.Clear();
            }

            string[] subStr = src.Split(',');
            foreach(string str in subStr)
            {
                int ni = int.Parse(str);
                if(ni > 0)
                {
                    lst.Add((ev_int)ni);
                }
            }

            return true;
        }

        

        public SkillItemData GetSkillItemData(int skill_id)
        {
            return Get(skill_id);
        }

        /// <summary>
        /// Walks slot 1's id list and stops at the first id with no rows in _skillAbilityCache,
        /// returning that id through errorID; on success errorID is 0.
        /// </summary>
        private bool CheckAbilityIdInCache_1(SkillItemData skill, int abilitySlot, out int errorID)
        {
            int count = skill.AbilityId_01_cnt();
            for (int index = 0; index < count; ++index)
            {
                if (_skillAbilityCache.ContainsKey(skill.AbilityId_01(index)) == false)
                {
                    errorID = skill.AbilityId_01(index);
                    return false;
                }
            }

            errorID = 0;
            return true;
        }

        /// <summary>
        /// Same check as CheckAbilityIdInCache_1, made over slot 2's id list.
        /// </summary>
        private bool CheckAbilityIdInCache_2(SkillItemData skill, int abilitySlot, out int errorID)
        {
            int count = skill.AbilityId_02_cnt();
            for (int index = 0; index < count; ++index)
            {
                if (_skillAbilityCache.ContainsKey(skill.AbilityId_02(index)) == false)
                {
                    errorID = skill.AbilityId_02(index);
                    return false;
                }
            }

            errorID = 0;
            return true;
        }

        /// <summary>
        /// Same check as CheckAbilityIdInCache_1, made over slot 3's id list.
        /// </summary>
        private bool CheckAbilityIdInCache_3(SkillItemData skill, int abilitySlot, out int errorID)
        {
            int count = skill.AbilityId_03_cnt();
            for (int index = 0; index < count; ++index)
            {
                if (_skillAbilityCache.ContainsKey(skill.AbilityId_03(index)) == false)
                {
                    errorID = skill.AbilityId_03(index);
                    return false;
                }
            }

            errorID = 0;
            return true;
        }

        /// <summary>
        /// Returns null for a BuffID that Build did not cache.
        /// </summary>
        public BuffItemData GetBuffItemData(int buff_id)
        {
            if( _buffCache.ContainsKey(buff_id) == false )
                return null;

            return _buffCache[buff_id];
        }

        public SkillIdleAnimationData GetIdleAnimationData(int skill_id)
        {
            if (_skillIdleAnimationCache == null)
                return null;

            if (_skillIdleAnimationCache.ContainsKey(skill_id) == false)
                return null;

            return _skillIdleAnimationCache[skill_id];
        }

        /// <summary>
        /// Example: ability 501 with rows at levels 1 to 5 and ability_level 3 returns the level-3
        /// row; a level with no row returns null.
        /// </summary>
        public SkillAbilityItemData GetSkillAbilityItemData(int ability_id, int ability_level)
        {
            if (_skillAbilityCache == null)
                return null;

            if( _skillAbilityCache.Count <= 0 )
                return null;

            if (_skillAbilityCache.ContainsKey(ability_id) == false)
                return null;

            if (_skillAbilityCache[ability_id] == null || _skillAbilityCache[ability_id].Count <= 0)
                return null;

            return _skillAbilityCache[ability_id].Find(o => o.Level == ability_level);
        }

        /// <summary>
        /// Scans for the highest Level rather than relying on list order; returns 0 when the
        /// ability has no rows. Example: levels [1, 2, 5] give 5.
        /// </summary>
        public int GetAbilityMaxLevel(int ability_id)
        {
            int result = 0;
            System.Collections.Generic.List<SkillAbilityItemData> abilityList = GetAbilityList(ability_id);
            if( abilityList != null && abilityList.Count > 0 )
            {
                for( int i = 0; i < abilityList.Count; ++i )
                {
                    if (abilityList[i].Level > result)
                    {
                        result = abilityList[i].Level;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that changes it changes the cache.
        /// </summary>
        public List<SkillAbilityItemData> GetAbilityList(int ability_id)
        {
            if (_skillAbilityCache == null)
                return null;

            if( _skillAbilityCache.Count <= 0 )
                return null;

            if (_skillAbilityCache.ContainsKey(ability_id) == false)
                return null;

            return _skillAbilityCache[ability_id];
        }

        public bool IsValidAbilityID(int skill_id, int ability_id)
        {
            SkillItemData oSkill = Get(skill_id);
            if (oSkill == null)
                return false;

            foreach(int ability in oSkill.Abilities)
            {
                if (ability == ability_id)
                    return true;
            }

            return false;
        }
        
        /// <summary>
        /// Returns the 1-based position of ability_id in the skill's Abilities array, or -1.
        /// BaseSkillItem.GetAbilityLevel turns positions 1 to 3 into its level fields.
        /// </summary>
        public int GetAbilityIndex(int skill_id, int ability_id)
        {
            SkillItemData oSkill = Get(skill_id);
            if (oSkill == null)
                return -1;

            for(int i = 0; i < oSkill.Abilities.Length; i++)
            {
                if (oSkill.Abilities[i] == ability_id)
                    return i + 1;
            }

            return -1;
        }

        /// <summary>
        /// Get AbilityId by using index
        /// </summary>
        /// <param name="skill_id">Skill ID</param>
        /// <param name="idx">Ability Slot 인덱스 (1, 2, 3) (Ability 인덱스가 아님)</param>
        /// <returns>Ability ID</returns>
        public int GetAbilityID_byIdx(int skill_id, int idx)
        {
            SkillItemData oSkill = Get(skill_id);
            if (oSkill == null)
                return -1;

            // Returns only the first id of the chosen slot's list.
            switch (idx)
            {
                case 1:
                    return oSkill.AbilityId_01(0);
                case 2:
                    return oSkill.AbilityId_02(0);
                case 3:
                    return oSkill.AbilityId_03(0);
                default:
                    return -1;
            }
        }
        
        /// <summary>
        /// Returns null for an ability type with no effect row.
        /// </summary>
        public SkillEffectData GetSkillEffect(SkillAbilityType type)
        {
            SkillEffectData effect = null;
            _effectTable.TryGetValue(type, out effect);
            return effect;
        }

        /// <summary>
        /// Returns the first preset with a matching PresetIdx, or null.
        /// </summary>
        public SkillPresetData GetSkillPresetData(byte skillPresetIdx)
        {
            return SkillPresetList.Find(o => o.PresetIdx == skillPresetIdx);
        }

        public List<SkillPresetData> GetSkillPresetDataList()
        {
            return SkillPresetList;
        }

        /// <summary>
        /// Returns the first preset, in list order, whose PresetIdx exceeds curMaxPresetIdx, so the
        /// result is the next index only when the XML lists presets in ascending order. Example:
        /// indices [1, 2, 3] with curMaxPresetIdx 1 give preset 2; with 3 they give null.
        /// </summary>
        public SkillPresetData GetNextPurchasableItem(int curMaxPresetIdx)
        {
            for (int i = 0; i < SkillPresetList.Count; i++)
            {
                if( SkillPresetList[i].PresetIdx > curMaxPresetIdx )
                {
                    return SkillPresetList[i];
                }
            }
            return null;
        }

        public bool ContainPreset(byte presetIdx)
        {
            return (null != GetSkillPresetData(presetIdx));
        }

        /// <summary>
        /// Result order follows ClanSkillUnlockList. Example: entries unlocking at clan levels 1
        /// and 5, with clanLevel 3, return only the level-1 skill. Entries whose skill is not found
        /// are skipped.
        /// </summary>
        public List<SkillItemData> GetUnlockClanSkillList( int clanLevel )
        {
            List<SkillItemData> result = new List<SkillItemData>();
            foreach ( ClanSkillUnlockData data in ClanSkillUnlockList )
            {
                if( data.UnlockClanLevel <= clanLevel )
                {
                    SkillItemData skill = Skills.Find(obj => obj.Skill_ID == data.ClanSkillId && 
                                                             obj.IsClanSkill() );
                    if(skill != null)
                        result.Add(skill);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the first matching entry; clanUnlockLevel stays -1 when there is none.
        /// </summary>
        public bool GetUnlockClanLevel(int skillId, out short clanUnlockLevel)
        {
            clanUnlockLevel = -1;
            ClanSkillUnlockData data = ClanSkillUnlockList.Find(obj=>obj.ClanSkillId == skillId);
            if (data != null )
            {
                clanUnlockLevel = data.UnlockClanLevel;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 특수기술 정보를 보낸다.
        /// </summary>
        /// <param name="specialName">SkillItemData.Skill_SpecialCharacter : 특수기술식별자</param>
        /// <returns></returns>
        public SkillSpecialItemData GetSpecialData(string specialName)
        {
            SkillSpecialItemData item = null;
            // Dictionary.TryGetValue throws ArgumentNullException when specialName is null; an
            // unknown name returns null.
            if (specialTable != null)
            {
                specialTable.TryGetValue(specialName, out item);
            }

            return item;
        }

        /// <summary>
        /// Synergy 발동 Effect 이름을 보낸다. 
        /// </summary>
        /// <param name="skill_id">현재 우세권을 쥐고 있는 기본 스킬</param>
        /// <returns></returns>
        public string GetSynergyEffectName(int skill_id)
        {
            SkillItemData skill = Get(skill_id);
            if (skill != null)
            {
                SkillSpecialItemData special = GetSpecialData(skill.Skill_SpecialCharacter);

                if (special != null)
                {
                    // STANCE skills take SynergyEffectStance and all other types take
                    // SynergyEffectCommon. The result is null when the skill or its special row is
                    // missing.
                    if(skill.Skill_Type == SkillType.STANCE)
                    {
                        return special.SynergyEffectStance;
                    }
                    else
                    {
                        return special.SynergyEffectCommon;
                    }
                }
            }

            return null;
        }

        public string GetSynergyGuideName(int skill_id)
        {
            SkillItemData skill = Get(skill_id);
            if( skill != null)
            {
                // Stance skills, unknown skills and skills with no special row return null.
                SkillSpecialItemData special = GetSpecialData(skill.Skill_SpecialCharacter);
                //커먼스킬일때 보여주는 시너지 가이드 설정
                if (special != null && skill.Skill_Type != SkillType.STANCE)
                {
                    return special.SynergyGuideCommon;
                }
            }

            return null;
        }

        /// <summary>
        /// 연계 인지 보낸다.
        /// </summary>
        /// <param name="stanceId">스탠스</param>
        /// <param name="skillId">기본스킬</param>
        /// <returns> 테이블에 연계 로 되어있으면 true 아니면 false</returns>
        public bool IsLinkType(int stanceId, int skillId)
        {
            Dictionary<int, bool> linkType = null;
            // The special row comes from the stance's Skill_SpecialCharacter, and its LinkType is
            // compared with the common skill's Skill_SpecialCharacter. Example: a stance row with
            // LinkType "X" and a common skill whose character is "X" give true.
            if(!linkSkills.TryGetValue(stanceId, out linkType))
            {
                linkType = new Dictionary<int, bool>();
                linkSkills.Add(stanceId, linkType);
            }


            bool isTrue = false;
            if(!linkType.TryGetValue(skillId, out isTrue))
            {
                SkillItemData stance = Get(stanceId);
                SkillItemData common = Get(skillId);
                if (stance != null && common != null)
                {
                    SkillSpecialItemData special = GetSpecialData(stance.Skill_SpecialCharacter);
                    if (special != null)
                    {
                        isTrue = special.IsLinkType(common);
                    }
                }
                // The answer is stored even when it is false because a skill or special row was
                // missing, so later calls for the same pair skip the lookups until Release.
                linkType[skillId] = isTrue;
            }

            return isTrue;
        }

        /// <summary>
        /// 우세스킬 인지 보낸다.
        /// </summary>
        /// <param name="stanceId">스탠스</param>
        /// <param name="skillId">기본스킬</param>
        /// <returns> 테이블에 우세 로 되어있으면 true 아니면 false</returns>
        public bool IsAdvantageType(int stanceId, int skillId)
        {
            Dictionary<int, bool> advantageType = null;
            if (!advantageSkills.TryGetValue(stanceId, out advantageType))
            {
                advantageType = new Dictionary<int, bool>();
                advantageSkills.Add(stanceId, advantageType);
            }


            bool isTrue = false;
            // Same memoized lookup as IsLinkType, using the stance row's AdvantageType.
            if (!advantageType.TryGetValue(skillId, out isTrue))
            {
                SkillItemData stance = Get(stanceId);
                SkillItemData common = Get(skillId);
                if (stance != null && common != null)
                {
                    SkillSpecialItemData special = GetSpecialData(stance.Skill_SpecialCharacter);
                    if (special != null)
                    {
                        isTrue = special.IsAdvantageType(common);
                    }
                }
                advantageType[skillId] = isTrue;
            }

            return isTrue;
        }

        /// <summary>
        /// Returns null when there is no damage row for the ability.
        /// </summary>
        public string GetDamageDesc(SkillAbilityType ability)
        {
            SkillDamageData damageData = null;
            damages.TryGetValue(ability, out damageData);

            if(damageData != null)
            {
                return damageData.Desc;
            }

            return null;
        }
    }
}
