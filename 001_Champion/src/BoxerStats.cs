/*
 * Builds a boxer's effective stat levels from several layers kept per stat type: training levels,
 * health-club levels, extra levels, opponent stat-down levels, temporary levels and percentage
 * scaling. Mutators only update their dictionary and set dirty. Any getter of a derived value
 * first calls Validate, which rebuilds the levels array in a fixed order, recomputes HP unless an
 * NPC fixed it, refreshes the base attack damages and clears dirty. Gear option values, special
 * extra levels and stance synergies sit in separate lookups that Validate never reads and whose
 * mutators never set dirty. GetTotalStat converts stored levels to values on its own path, without
 * the validated array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Common;
using ST = Evdebex.Stat;
using Skill = Evdebex.Skill;
using Evdebex.Security;

[Serializable]
public class BoxerStats
{
    /// <summary>
    /// Lower bound used by every level clamp in the file, so no summed or temporary level can end
    /// below zero.
    /// </summary>
    public static readonly ev_int MIN_LEVEL = 0;
	/// <summary>
	/// Used negated as the floor for stored extra levels, so a stored extra level can go down to
	/// -99 but no further.
	/// </summary>
	public static readonly ev_int MAX_LEVEL = 99;
    /// <summary>
    /// Training cap used instead of the per-stat table cap when IsAracdeNpc is true.
    /// </summary>
    public static readonly int INFINITE_MAX_LEVEL = 999;

    /// <summary>
    /// Length of the levels array that Validate allocates; stat types are used directly as indices
    /// into it.
    /// </summary>
    public static int StatTypeCount = EnumUtil<ST.StatType>.Instance.EnumCount;

	#region Members
	/// <summary>
	/// Backing field for HP; it is written only through the HP setter, which keeps _inverseHP in
	/// step.
	/// </summary>
	protected ev_int _HP;
	/// <summary>
	/// Cached reciprocal of _HP, refreshed every time the HP setter runs.
	/// </summary>
	private ev_float _inverseHP;

	/// <summary>
	/// When true, Validate leaves HP alone; SetData sets it for NPC data that carries a positive
	/// HP.
	/// </summary>
	protected bool _DontCalcHP = false;

	/// <summary>
	/// Stored through downReducePercent, whose setter clamps it to 0..100; Validate never changes
	/// it.
	/// </summary>
	protected float _DownLossRatio = 0.0f;

	protected ev_int _TrainingLevelSum;                       // 합숙 스텟 합.
	protected ev_int _HealthClubLevelSum;                     // 헬스 클럽 스텟 합.
	protected ev_int _ExtraLevelSum;                        // 일반 스텟 합( 글러브 )
	protected ev_int[] _AttackDamages;                            // 공격 데미지
	protected ev_int[] levels;                                     // 스텟.

    /// <summary>
    /// Training levels per stat, already clamped to the training cap when written by
    /// SetTrainingLevel.
    /// </summary>
    protected Dictionary<ST.StatType, ev_int> trainingLevels = new Dictionary<ST.StatType, ev_int>();
    /// <summary>
    /// Health-club levels per stat, written by SetCharTrainingLevel with the same clamp as training
    /// levels.
    /// </summary>
    protected Dictionary<ST.StatType, ev_int> healthClubTrainingLevels = new Dictionary<ST.StatType, ev_int>();
    /// <summary>
    /// Extra levels per stat, accumulated by AddExtraLevel and kept within -MAX_LEVEL and the
    /// combined cap; they may be negative.
    /// </summary>
    protected Dictionary<ST.StatType, ev_int> extraLevels = new Dictionary<ST.StatType, ev_int>();

    /// <summary>
    /// <StatType, 스텟 레벨>
    /// </summary>
    public      Dictionary<ST.StatType, ev_int> opponetStatDownLevels = new Dictionary<ST.StatType, ev_int>();

    /// <summary>
    /// Temporary adjustments added last in Validate, before scaling; cleared by ResetTempLevel.
    /// </summary>
    protected Dictionary<ST.StatType, ev_int> tempLevels = new Dictionary<ST.StatType, ev_int>();

    /// <summary>
    /// Special extra levels per gear option; accumulated here and read only through
    /// GetSpecialExtraLevel, never by Validate.
    /// </summary>
    protected Dictionary<GearOptionType, ev_int> specialExtraLevels = new Dictionary<GearOptionType, ev_int>();
    /// <summary>
    /// Gear option type to an inner map of key to value; the inner map is created lazily by
    /// GetSpecialExtraOptionValue.
    /// </summary>
    protected Dictionary<GearOptionType, Dictionary<int, ev_int>> specialExtraOptionValue = new Dictionary<GearOptionType, Dictionary<int, ev_int>>();
    /// <summary>
    /// Three-level lookup: gear option type, then skill name, then attack type, to a synergy value.
    /// </summary>
    protected Dictionary<GearOptionType, Dictionary<string, Dictionary<SkillAttackType, ev_int>>> stanceLevels = new Dictionary<GearOptionType, Dictionary<string, Dictionary<SkillAttackType, ev_int>>>();

    /// <summary>
    /// 스탯 증폭력
    /// val 에 들어가있는 것을 증폭시킴.
    /// </summary>
    protected Dictionary<ST.StatType, ev_float> scalingValues = new Dictionary<ST.StatType, ev_float>();

    /// <summary>
    /// Character whose stats these are; IsAracdeNpc compares it with the player to choose the
    /// training cap.
    /// </summary>
    protected Character target = null;

    /// <summary>
    /// Starts true so the first read of any derived value runs Validate before returning.
    /// </summary>
    protected bool dirty = true;

	public BoxerStats( Character _target )
	{
        target = _target;
	}
    #endregion

    #region TempLevel 임시 레벨 로직
    /// <summary>
    /// 스탯 레벨을 일시적으로 조정합니다.
    /// 
    /// </summary>
    /// <param name="type"></param>
    /// <param name="level"></param>
    public void SetTempLevel(ST.StatType type, int level)
    {
        // The temporary level is clamped to the combined training plus glove cap, so for example
        // 150 against a cap of 120 stores 120.
        ev_int fixedLevel = Mathf.Clamp(level, MIN_LEVEL, GetTotalMaxStatLevel(type));
        fixedLevel.customMessage = string.Format("[TempLevel] StatType : {0}", type.ToString());
        this.tempLevels[type] = fixedLevel;
		this.dirty = true;
    }

    public void ResetTempLevel()
    {
        this.tempLevels.Clear();
		this.dirty = true;
    }

    public void RemoveTempLevel(ST.StatType type)
    {
        this.tempLevels.Remove(type);
		this.dirty = true;
    }

    public void SetTempLevelUntil(ST.StatType type, Action<float, bool> func)
    {

    }
    #endregion

    #region SpecialExtraLevel 스페셜 플러스 스탯
    /// <summary>
    /// 특별한 스탯 (현재 장비로만 사용)
    /// </summary>
    public void AddSpecialExtraLevel(GearOptionType type, int value)
    {
        // A missing type reads as 0, so the first add stores the value itself.
        int final = GetSpecialExtraLevel(type);
        specialExtraLevels[type] = final + value;
    }

    public void RemoveSpecialExtraLevel(GearOptionType type)
    {
        // Removal keeps the key and stores 0, so later reads return 0 rather than a missing entry.
        if (specialExtraLevels.ContainsKey(type) == true)
        {
            specialExtraLevels[type] = 0;
        }
    }

    public int GetSpecialExtraLevel(GearOptionType type)
    {
        ev_int value = 0;
        if (specialExtraLevels != null)
        {
            specialExtraLevels.TryGetValue(type, out value);
        }
        return value;
    }

    public void ResetSpecialExtraLevel()
    {
        specialExtraLevels.Clear();
    }

    public void AddSpecialExtraOptionValue(GearOptionType type, int value, int key)
    {
        // This call must come first: for an unknown type it inserts an empty inner map and returns
        // 0, so the indexing on the next line finds the map.
        int final = GetSpecialExtraOptionValue(type, key);
        specialExtraOptionValue[type][key] = final + value;
    }

    public int GetSpecialExtraOptionValue(GearOptionType type, int key)
    {
        Dictionary<int, ev_int> value = null;
        if (specialExtraOptionValue != null)
        {
            specialExtraOptionValue.TryGetValue(type, out value);
        }
        // First lookup for a type creates its inner map and returns 0 without checking the key.
        if (value == null)
        {
            //초기화
            specialExtraOptionValue.Add(type, new Dictionary<int, ev_int>() );
            return 0;
        }

        ev_int optValue = 0;
        if (value != null)
        {
            value.TryGetValue(key, out optValue);
        }
        return optValue;
    }

    public void RemoveSpecialExtraOptionValue(GearOptionType type, int key)
    {
        Dictionary<int, ev_int> value = null;
        if (specialExtraOptionValue != null)
        {
            specialExtraOptionValue.TryGetValue(type, out value);
        }
        if (value != null)
        {
            // Removes only the one key; the inner map for the type stays.
            value.Remove(key);
        }
    }

    public void RemoveSpecialExtraOptionValue(GearOptionType type)
    {
        Dictionary<int, ev_int> value = null;
        if (specialExtraOptionValue != null)
        {
            specialExtraOptionValue.TryGetValue(type, out value);
        }
        if (value != null)
        {
            // Empties the inner map but leaves the type present, so later adds can index it
            // directly.
            value.Clear();
        }
    }

    public void ResetSpecialExtraOptionValue()
    {
        // Only the inner maps are emptied; type keys remain in the outer map.
        foreach (KeyValuePair<GearOptionType, Dictionary<int, ev_int>> iter in this.specialExtraOptionValue)
        {
            iter.Value.Clear();
        }
    }

    public void AddStanceSkillSynergy(GearOptionType type, string SkillSpecialCharacter, SkillAttackType attackType, int value)
    {
        // Each missing level of the nested lookup is created on demand; an existing entry is added
        // to, so repeated calls accumulate.
        if (this.stanceLevels.ContainsKey(type) == true)
        {
            if (this.stanceLevels[type].ContainsKey(SkillSpecialCharacter))
            {
                if (this.stanceLevels[type][SkillSpecialCharacter].ContainsKey(attackType))
                {
                    this.stanceLevels[type][SkillSpecialCharacter][attackType] += value;
                }
                else
                {
                    this.stanceLevels[type][SkillSpecialCharacter].Add(attackType, value);
                }
            }
            else
            {
                Dictionary<SkillAttackType, ev_int> charDict = new Dictionary<SkillAttackType, ev_int>();
                charDict.Add(attackType, value);
                this.stanceLevels[type].Add(SkillSpecialCharacter, charDict);
            }
        }
        else
        {
            Dictionary<string, Dictionary<SkillAttackType, ev_int>> childDict = new Dictionary<string, Dictionary<SkillAttackType, ev_int>>();
            Dictionary<SkillAttackType, ev_int> charDict = new Dictionary<SkillAttackType, ev_int>();
            charDict.Add(attackType, value);
            childDict.Add(SkillSpecialCharacter, charDict);
            this.stanceLevels.Add(type, childDict);
        }
    }

    public int GetStanceSkillSynergy(bool hitter, string SkillSpecialCharacter, SkillAttackType attackType)
    {
        GearOptionType type = GearOptionType.NONE;

        // The skill name and the hitter flag pick one of eight stance option types; a name
        // matching none of the four leaves type as NONE, and the lookup below then uses the NONE
        // key.
        if (SkillSpecialCharacter.CompareTo(Skill.SkillTable.Instance.COUNTERMASTER) == 0)
        {
            type = hitter ? GearOptionType.STANCE_1_COUNTER_MASTER_HITTER : GearOptionType.STANCE_1_COUNTER_MASTER_TAKER;
        }
        else if (SkillSpecialCharacter.CompareTo(Skill.SkillTable.Instance.LUCKYPUNCH) == 0)
        {
            type = hitter ? GearOptionType.STANCE_1_LUCKY_PUNCH_HITTER : GearOptionType.STANCE_1_LUCKY_PUNCH_TAKER;
        }
        else if (SkillSpecialCharacter.CompareTo(Skill.SkillTable.Instance.GROGGYHUNT) == 0)
        {
            type = hitter ? GearOptionType.STANCE_1_GORRY_HANT_HITTER : GearOptionType.STANCE_1_GORRY_HANT_TAKER;
        }
        else if (SkillSpecialCharacter.CompareTo(Skill.SkillTable.Instance.STAMANABURNING) == 0)
        {
            type = hitter ? GearOptionType.STANCE_1_STAMINA_BURNING_HITTER : GearOptionType.STANCE_1_STAMINA_BURNING_TAKER;
        }

        // Returns 0 unless all three keys are present.
        if (this.stanceLevels.ContainsKey(type) == true &&
            this.stanceLevels[type].ContainsKey(SkillSpecialCharacter))
        {
            if (this.stanceLevels[type][SkillSpecialCharacter].ContainsKey(attackType))
            {
                return this.stanceLevels[type][SkillSpecialCharacter][attackType];
            }
        }
            
        return 0;
    }

    public void ResetStanceSkillDamage()
    {
        this.stanceLevels.Clear();
    }
    #endregion

    #region Scaling 증폭량을 전체 레벨에 반영

    private void ApplyScaling()
    {
        // Skips the loop entirely when no scaling was ever set.
        if (this.scalingValues.Count <= 0)
        {
            return;
        }

        ev_float scaling = 0.0f;
        for (int typeIter = 0; typeIter < levels.Length; ++typeIter)
        {
            ST.StatType type = (ST.StatType)typeIter;
            if(this.scalingValues.TryGetValue(type, out scaling) == true)
            {
                // The level is multiplied by (100 + scaling) / 100 and passed through
                // MathExt.Integer; for example level 50 with scaling 20 gives 50 * 120 / 100 = 60.
                // No clamp follows, so a scaled level can exceed the combined cap.
                this.levels[typeIter] = (ev_int)MathExt.Integer((double)(int)this.levels[typeIter] * (float)(100.0f + scaling) / 100.0);
            }
        }
    }

    public void ResetStatsScaling()
    {
        this.scalingValues.Clear();
		this.dirty = true;
    }

    public void SetStatsScaling(ST.StatType type, float scaling)
    {
        // Scaling is a percentage that accumulates per stat, so two calls of +10 give +20.
        if (this.scalingValues.ContainsKey(type) == false)
        {
            this.scalingValues[type] = 0;
        }
        this.scalingValues[type] += scaling;
		this.dirty = true;
    }

    public void RemoveStatsScaling(ST.StatType type, float scaling)
    {
        // Subtracts only from an existing entry; the entry stays in the map even when it returns
        // to 0, which scales by exactly 100/100.
        if (this.scalingValues.ContainsKey(type) == true)
        {
            this.scalingValues[type] -= scaling;
        }
		this.dirty = true;
    }
    #endregion

    #region 최종 스탯 계산
    public int HP
    {
        get
        {
            if (this.dirty == true)
            {
                Validate();
            }
            return _HP;
        }
        private set
        {
            _HP = value;
            // Division is done in float, so HP 200 gives an inverse of 0.005.
            _inverseHP = (1.0f / value);
        }
    }

    public float inverseHP
    {
        get
        {
            if (this.dirty == true)
            {
                Validate();
            }
            return _inverseHP;
        }
    }

    public float downReducePercent
    {
        get
        {
            if (this.dirty == true)
            {
                Validate();
            }
            return _DownLossRatio;
        }
        // Values below 0 or above 100 are stored as 0 or 100.
        private set { _DownLossRatio = Mathf.Clamp(value, 0f, 100); }
    }

    public int trainingLevelSum
    {
        get
        {
            if (this.dirty == true)
            {
                Validate();
            }
            return _TrainingLevelSum;
        }
        private set { _TrainingLevelSum = value; }
    }

    public int heatlrhClubTrainingLevelSum
    {
        get
        {
            if (this.dirty == true)
            {
                Validate();
            }
            return _HealthClubLevelSum;
        }
        private set { _HealthClubLevelSum = value; }
    }

    public int extraLevelSum
    {
        get
        {
            if (this.dirty == true)
            {
                Validate();
            }
            return _ExtraLevelSum;
        }
        private set { _ExtraLevelSum = value; }
    }

    public int levelTotal
    {
        get
        {
            // Reading trainingLevelSum first may run Validate, so the other two sums come from the
            // same rebuild.
            return trainingLevelSum + extraLevelSum + heatlrhClubTrainingLevelSum;
        }
    }

    public int GetStatLevel(ST.StatType type)
    {
        if (this.dirty == true)
        {
            Validate();
        }
        return _GetStatLevel(type);
    }

    private int _GetStatLevel(ST.StatType type)
    {
        int index = (int)type;
        // Returns MIN_LEVEL when Validate has not built levels yet or the index is negative.
        if (levels == null || index < 0 || index > levels.Length)
        {
            return MIN_LEVEL;
        }
        else
        {
            return levels[index];
        }
    }

    protected bool IsAracdeNpc()
    {
        // True when the game is in one of the three arcade modes and target is not the player
        // character; callers then use INFINITE_MAX_LEVEL instead of the table cap for training
        // levels.
        return ( GameManager.available && GameManager.instance.CheckGameMode( GameType.ArcadeWorldMap) || GameManager.instance.CheckGameMode(GameType.ArcadeExhibitionMode) || GameManager.instance.CheckGameMode(GameType.ArcadeFightMode) ) && false == GameManager.IsPlayer(target);
    }

	public int GetTotalMaxStatLevel(ST.StatType type)
	{
        // The combined cap is the training cap plus the glove cap; for example, a training cap of
        // 100 and a glove cap of 20 give 120.
        int trainingMaxLevel = IsAracdeNpc() ? INFINITE_MAX_LEVEL : CommonLogicFunc.GetMaxStatLevel(type);
		int gloveMaxLevel = CommonLogicFunc.GetMaxGloveStatLevel(type);
		return trainingMaxLevel + gloveMaxLevel;
	}

    public int GetTrainingLevel(ST.StatType type)
    {
        ev_int value = MIN_LEVEL;
        // TryGetValue writes the default into value on a miss, so a missing stat returns that
        // default rather than the initializer.
        this.trainingLevels.TryGetValue(type, out value);
        return value;
    }

    public int GetHealthClubTrainingLevel(ST.StatType type)
    {
        ev_int value = MIN_LEVEL;
        this.healthClubTrainingLevels.TryGetValue(type, out value);
        return value;
    }

    public void SetTrainingLevel(ST.StatType type, int level)
    {
        // Clamped against the training cap only, without the glove part; the cap depends on the
        // game mode and target at the moment of the call.
        ev_int value = Mathf.Clamp(level, MIN_LEVEL, IsAracdeNpc() ? INFINITE_MAX_LEVEL : CommonLogicFunc.GetMaxStatLevel(type));
        value.customMessage = string.Format("[TrainingLevel] StatType : {0}", type.ToString());
        trainingLevels[type] = value; 

        this.dirty = true;
    }

    public void SetCharTrainingLevel(ST.StatType type, int level)
    {
        ev_int value = Mathf.Clamp(level, MIN_LEVEL, IsAracdeNpc() ? INFINITE_MAX_LEVEL : CommonLogicFunc.GetMaxStatLevel(type));
        value.customMessage = string.Format("[SetCharTrainingLevel] StatType : {0}", type.ToString());
        // Health-club levels share the training cap rule but go into their own dictionary and
        // their own sum.
        healthClubTrainingLevels[type] = value;

        this.dirty = true;
    }

    /// <summary>
    /// 추가 레벨
    /// </summary>
    public int GetExtraLevel(ST.StatType type)
    {
        ev_int value = MIN_LEVEL;
        extraLevels.TryGetValue(type, out value);
        return value;
    }

    public void AddExtraLevel(ST.StatType type, int level)
    {
        ev_int value = MIN_LEVEL;
        extraLevels.TryGetValue(type, out value);
        // The stored extra level accumulates and stays between -MAX_LEVEL and the combined cap;
        // for example, 10 plus -120 stores -99.
        extraLevels[type] = Mathf.Clamp(level + value, -MAX_LEVEL, GetTotalMaxStatLevel(type));
        this.dirty = true;
    }

    public void AddExtraLevel(ST.StatType[] type, int level)
    {
        ev_int value = MIN_LEVEL;
        for (int i = 0; i < type.Length; i++)
        {
            // TryGetValue resets value for each type, so stats do not carry values over to each
            // other.
            extraLevels.TryGetValue(type[i], out value);
            extraLevels[type[i]] = Mathf.Clamp(level + value, -MAX_LEVEL, GetTotalMaxStatLevel(type[i]));
        }
        this.dirty = true;
    }

    public void ResetExtraLevel(ST.StatType type, int level)
    {
        ev_int value = MIN_LEVEL;
        extraLevels.TryGetValue(type, out value);
        // Subtracts rather than replaces, and because of clamping it need not undo an
        // AddExtraLevel: adding 150 against a cap of 120 stores 120, and subtracting 150 then
        // leaves -30.
        extraLevels[type] = Mathf.Clamp(value - level, -MAX_LEVEL, GetTotalMaxStatLevel(type));
        this.dirty = true;
    }

    public void ResetExtraLevel(ST.StatType type)
    {
        // Returns without marking dirty when the stat has no extra level.
        if (extraLevels.ContainsKey(type) == false)
        {
            return;
        }
        extraLevels.Remove(type);
        this.dirty = true;
    }

    public void ResetExtraLevel()
    {
        extraLevels.Clear();
        this.dirty = true;
    }

    /// <summary>
    /// npc 전용 스탯. gear로 관리하면 문제가 생길 것 같음.
    /// </summary>
    public void ResetNpcStatDownLevel()
    {
        opponetStatDownLevels.Clear();
        this.dirty = true;
    }

    public void AddNpcStatDownLevel(ST.StatType type, int level)
    {
        ev_int value = MIN_LEVEL;

        if (opponetStatDownLevels.ContainsKey(type))
        {
            opponetStatDownLevels.TryGetValue(type, out value);
            // Stat-down levels accumulate and are kept between 0 and the combined cap.
            opponetStatDownLevels[type] = Mathf.Clamp(level + value, MIN_LEVEL, GetTotalMaxStatLevel(type));
        }
        else
        {
            // For a new stat, value is still MIN_LEVEL, so the stored amount is level clamped to
            // the same range.
            opponetStatDownLevels.Add(type, Mathf.Clamp(level + value, MIN_LEVEL, GetTotalMaxStatLevel(type)));
        }
            
        this.dirty = true;
    }

    public void AddNpcStatDownLevel(ST.StatType[] type, int level)
    {
        for (int i = 0; i < type.Length; i++)
        {
            // Value is reset for each stat so one entry's level never feeds into the next.
            ev_int value = MIN_LEVEL;
            if (opponetStatDownLevels.ContainsKey(type[i]))
            {
                opponetStatDownLevels.TryGetValue(type[i], out value);
                opponetStatDownLevels[type[i]] = Mathf.Clamp(level + value, MIN_LEVEL, GetTotalMaxStatLevel(type[i]));
            }
            else
            {
                opponetStatDownLevels.Add(type[i], Mathf.Clamp(level + value, MIN_LEVEL, GetTotalMaxStatLevel(type[i])));
            }
        }
        this.dirty = true;
    }

	///// <summary>
	///// gear만 넣을 수 있음. 지우는 방법은 ResetOption으로 전부 지움
	/////</summary>
	///// <param name="s"></param>
    public void AddOptionValue(GearOptionType type, int optionKey, float optionValue)
    {
        Dictionary<int, ev_float> options = null;
        // Options are float totals per gear type and key; a missing inner map is created before
        // adding.
        if (gearOptions.TryGetValue(type, out options) == false)
        {
            options = new Dictionary<int, ev_float>();
            gearOptions[type] = options;
        }
        ev_float value = 0.0f;
        options.TryGetValue(optionKey, out value);
        // Repeated adds for the same key sum, for example 1.5 and 2.0 give 3.5.
        options[optionKey] = value + optionValue;
    }

    public float GetOptionValue(GearOptionType type, int optionKey)
    {
        Dictionary<int, ev_float> options = null;
        // A read for an unknown type also inserts an empty inner map, so the outer map can grow
        // through reads.
        if (gearOptions.TryGetValue(type, out options) == false)
        {
            options = new Dictionary<int, ev_float>();
            gearOptions[type] = options;
        }

        ev_float value = 0.0f;
        options.TryGetValue(optionKey, out value);
        return value;
    }

    public float GetOptionValue(GearOptionType type, AttackType attackType)
    {
        Dictionary<int, ev_float> options = null;
        if (gearOptions.TryGetValue(type, out options) == false)
        {
            options = new Dictionary<int, ev_float>();
            gearOptions[type] = options;
        }

        ev_float value = 0.0f;
        // The attack type's integer value is used as the option key, so it reads the same slot as
        // GetOptionValue with that number.
        options.TryGetValue((int)attackType, out value);
        return value;
    }

	public int[] GetOptionKeys( GearOptionType type )
	{
        // Returns an empty array both for an unknown type and for a type that was only read and
        // never added to.
        if (gearOptions.ContainsKey(type) == false ||
            gearOptions[type].Keys.Count == 0)
		{
            return new int[0];
		}
        return gearOptions[type].Keys.ToArray();
	}

    /// <summary>
    /// None of the option methods mark dirty, because Validate does not read these values.
    /// </summary>
    private Dictionary<GearOptionType, Dictionary<int, ev_float>> gearOptions = new Dictionary<GearOptionType, Dictionary<int, ev_float>>();

    public void ResetOptionValues()
    {
        gearOptions.Clear();
    }

    #endregion

	#region Logic
	/// <summary>
	/// ScriptableObject -> Convenient Data
	/// </summary>
    public void SetData( BaseCharacterData data )
    {
        if (data == null)
        {
            return;
        }
        // Cleared first, so data reloaded after an NPC with fixed HP goes back to computing HP
        // from the health stat.
        _DontCalcHP = false;
        SetData(data.stats);
        SetCharData(data.charStats);
        // Goes through the clamping setter, so the ratio stays within 0..100.
        this.downReducePercent = data.GetDownReduceHp();

        if (data is NpcCharacterData)
        {
            NpcCharacterData npcData = data as NpcCharacterData;
            if (npcData.HP > 0)
            {
                // Set after the stat loads; because _DontCalcHP is then true, the Validate run
                // that their dirty flag triggers keeps this HP.
                this.HP = npcData.HP;
                _DontCalcHP = true;
            }
        }
    }

    public void SetData( ST.StatData data )
    {
        foreach (var iter in data.Keys)
        {
            // Each level is clamped by SetTrainingLevel, so data above the cap is stored at the
            // cap.
            SetTrainingLevel(iter, data.GetStatLevel(iter));
        }
    }

	// 2015.09.30 - 체력단련 데이터 처리하기
    public void SetCharData(ST.StatData data)
    {
        foreach (var iter in data.Keys)
        {
            SetCharTrainingLevel(iter, data.GetStatLevel(iter));
        }
    }
        
	private void Validate()
	{
		// A fresh zeroed array is allocated on each run, so earlier results never accumulate.
		levels = new ev_int[StatTypeCount];
		_TrainingLevelSum = 0;
		_ExtraLevelSum = 0;
        _HealthClubLevelSum = 0;
        // The layers must be applied in this order: training, health club, extras, stat-down,
        // temporary, then scaling. Each step clamps the running level to 0..cap, so the order
        // changes both the result and the three reported sums.
        _TrainingLevelSum = SumLevels(ref levels, trainingLevels);
        _HealthClubLevelSum = SumLevels(ref levels, healthClubTrainingLevels);
		_ExtraLevelSum += SumOptionLevels(ref levels, extraLevels);
		// Stat-down levels lower the totals but are not counted in any of the sums.
		SubOptionLevels(ref levels, opponetStatDownLevels);
        // The return value is dropped, so temporary levels change stats without changing
        // levelTotal.
        SumLevels(ref levels, tempLevels);
        ApplyScaling();
        if (_DontCalcHP == false)
        {
			// HP is computed from the final health level, after temp levels and scaling, along
			// with its combined cap.
			this.HP = GameLogicFunc.CalcHealth(_GetStatLevel(ST.StatType.HEALTH), GetTotalMaxStatLevel(ST.StatType.HEALTH));
        }
		// Must run after levels is final, because it reads the power levels through _GetStatLevel.
		UpdateAttackDamages();
        this.dirty = false;
	}

	public void ApplyForceValidate()
	{
		// Rebuilds even when dirty is false, for example after game-mode changes that alter caps
		// without touching any level.
		Validate();
	}

	protected void UpdateAttackDamages()
	{
		// The array is allocated once, sized to the attack type count including the invalid value;
		// only the first three slots are filled below.
		int attackTypeCount = EnumUtil<AttackType>.Instance.EnumCountContainsInvalidValue;
		if( _AttackDamages == null )
		{
            _AttackDamages = new ev_int[attackTypeCount];
		}

        ST.StatType[] attackTypes = {
			ST.StatType.POWER_JAB,
			ST.StatType.POWER_HOOK,
			ST.StatType.POWER_UPPERCUT
		};

        for (int i = 0; i < attackTypes.Length; i++)
        {
            int level = _GetStatLevel(attackTypes[i]);
            // Slot i holds the value of the i-th power stat at its validated level, so slot 0
            // holds the POWER_JAB value.
            _AttackDamages[i] = (int)CommonLogicFunc.GetStatLevelToValue(attackTypes[i], level);
			_AttackDamages[i].customMessage = string.Format("Base AttackDamage : {0}", attackTypes[i].ToString());
        }
	}

	public int GetAttackDamage( AttackType type )
	{
		if( this.dirty == true )
		{
			Validate();
		}

		if( type == AttackType.NONE || _AttackDamages == null )
		{
			return 0;
		}
		// Attack types are offset by one, so attack value 1 reads slot 0, the POWER_JAB damage.
		int index = ((int)type) - 1;
		return _AttackDamages[index];
	}

	private int SumLevels( ref ev_int[] totals, Dictionary<ST.StatType, ev_int> adds )
	{
		int totalApplied = 0;
        foreach (ST.StatType iter in adds.Keys)
        {
            int index = (int)iter;
            // Stats whose index falls outside the array are skipped.
            if (totals.Length > index)
            {
                int old = totals[index];
                // Each addition is clamped to 0..combined cap, and only the change actually
                // applied is counted: a level of 95 plus 10 with a cap of 100 becomes 100 and adds
                // 5 to the sum.
                int newValue = Mathf.Clamp(totals[index] + adds[iter], MIN_LEVEL, GetTotalMaxStatLevel(iter));
                int diffence = newValue - old;
                totalApplied += diffence;
                totals[index] = newValue;
            }
        }
        
		return totalApplied;
	}

	private int SumOptionLevels( ref ev_int[] totals, Dictionary<ST.StatType, ev_int> adds )
	{
		int totalApplied = 0;
		
		for( int index = 0; index < StatTypeCount; index++ )
		{
			if( adds.ContainsKey( (ST.StatType)index ) == false )
			{
				continue;
			}

			int value = (int)adds[(ST.StatType)index];
            // Extras over the combined cap are limited to the glove cap only when the stat would
            // overflow; the stored bonus in extraLevels keeps its full value.
            int expLevel = (int)(totals[index] + value);
            int maxTrainingLv = GetTotalMaxStatLevel((ST.StatType)index);
            int maxGloveLv = CommonLogicFunc.GetMaxGloveStatLevel((ST.StatType)index);
            // Worked case with a training cap of 100 and a glove cap of 20: totals 80 and extra 50
            // would reach 130, above 120, so value is cut to 20 and the stat ends at 100, adding
            // 20 to the sum.
            if (expLevel > maxTrainingLv)
            {
                if (value > maxGloveLv)
			    {
                    value = maxGloveLv;
			    }
            }
            int old = totals[index];
			// Negative extras lower the level, but never below MIN_LEVEL; the returned sum can
			// therefore be negative.
			int newValue = Mathf.Clamp( totals[index] + value, MIN_LEVEL, maxTrainingLv );
			int diffence = newValue - old;
			totals[index] = newValue;
			totalApplied += diffence;
		}
		return totalApplied;
	}

	// totals : Stat Levels
	private void SubOptionLevels( ref ev_int[] totals, Dictionary<ST.StatType, ev_int> subs )
	{
		for( int index = 0; index < StatTypeCount; index++ )
		{
			if( subs.ContainsKey( (ST.StatType)index ) == false )
			{
				continue;
			}

			int value = (int)subs[(ST.StatType)index];
			int maxTrainingLv = GetTotalMaxStatLevel((ST.StatType)index);
			// Subtraction is floored at 0, so a stat-down of 30 on a level of 20 gives 0.
			int newValue = Mathf.Clamp( totals[index] - value, MIN_LEVEL, maxTrainingLv );
			totals[index] = newValue;
		}
	}

	public int GetAttackLevel( AttackType attack )
	{
		// Attack levels occupy stats 0 onward, one per attack type: attack value 1 maps to stat 0.
		ST.StatType stat = (ST.StatType)(((int)attack) - 1);
		return GetStatLevel(stat);
	}

	public int GetCriticalLevel( AttackType attack )
	{
		// Critical levels start at stat 9, so attack value 2 maps to stat 10.
		ST.StatType stat = (ST.StatType)(9 + ((int)attack - 1));
		return GetStatLevel(stat);
	}

	public int GetResistLevel( AttackType attack )
	{
		// Resist levels start at stat 3, using the same attack-minus-one offset.
		ST.StatType stat = (ST.StatType)(3 + ((int)attack - 1));
		return GetStatLevel(stat);
	}

	public int GetCombinationLevel( AttackType attack )
	{
		// Combination levels start at stat 6.
		ST.StatType stat = (ST.StatType)(6 + ( (int)attack - 1 ));
		return GetStatLevel( stat );
	}

	public int GetSpeedLevel( AttackType attack )
	{
		// Speed levels start at stat 12.
		ST.StatType stat = (ST.StatType)(12 + ( (int)attack - 1 ));
		return GetStatLevel( stat );
	}

	/// <summary>
	/// 공격력 + 크리레벨 + 컨비 + 스피드
	/// </summary>
	/// <returns>The stat level.</returns>
	/// <param name="type">Type.</param>
	public int GetStatLevel( AttackType type )
	{
		// The resist level is not part of this sum.
		int level = 0;
		level += GetAttackLevel( type ); 
		level += GetCriticalLevel( type );
		level += GetCombinationLevel( type );
		level += GetSpeedLevel( type );
		return level;
	}

	//////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 해당 공격의 디셉션 
	/// </summary>
	/// <returns>The combination down level.</returns>
	/// <param name="attack">Attack.</param>
	public int GetCombinationDownLevel( AttackType attack )
	{
		// Combination-down levels start at stat 26.
		ST.StatType stat = (ST.StatType)( 26 + ( (int)attack - 1 ) );
		return GetStatLevel( stat );
	}

	public int GetSpeedDownLevel( AttackType attack )
	{
		// Speed-down levels start at stat 23.
		ST.StatType stat = (ST.StatType)( 23 + ( (int)attack - 1 ) );
		return GetStatLevel( stat );
	}
        

	public long GetTotalStat()
	{
		// Works from stored training, extra and health-club levels converted to values, so
		// temporary levels, stat-downs, scaling and the validated clamps play no part, and no
		// Validate runs.
		long totalValue = 0L;
        // 공격
        long punch = GetStatSum( ST.StatType.S_Punch_Attack, ST.StatType.H_Punch_Attack, ST.StatType.Body_Attack );

		// 스피드
		long speed = GetStatSum( ST.StatType.S_Punch_Speed, ST.StatType.H_Punch_Speed, ST.StatType.B_Punch_Speed );

		// 콤보
		long combo = GetStatSum( ST.StatType.S_Punch_Combo, ST.StatType.H_Punch_Combo, ST.StatType.B_Punch_Combo );

		// 방어력
		long resist = GetStatSum( ST.StatType.S_Punch_Defence, ST.StatType.H_Punch_Defence, ST.StatType.B_Punch_Defence );

		// 체력
		long health = GetStatSum( ST.StatType.HEALTH, ST.StatType.STAMINA );

		// 스피드 다운
		long speedDown = GetStatSum( ST.StatType.S_Punch_Speed_Down, ST.StatType.H_Punch_Speed_Down, ST.StatType.B_Punch_Speed_Down );

		// 콤보 다운
		long comboDown = GetStatSum( ST.StatType.S_Punch_Combo_Down, ST.StatType.H_Punch_Combo_Down, ST.StatType.B_Punch_Combo_Down );

		totalValue += punch;
		totalValue += speed;
		totalValue += combo;
		totalValue += resist;
		totalValue += health;
		totalValue += speedDown;
		totalValue += comboDown;
		return totalValue;
	}

	public long GetStatSum( params ST.StatType[] types )
	{
		long sum = 0;
		int count = types.Length;
		for( int index = 0; index < count; index++ )
		{
			// Each type contributes its summed value from the three level sources; an empty
			// argument list gives 0.
			sum += GetDetermineStatValue( types[index] );
		}
		return sum;
	}

	public long GetDetermineStatValue( ST.StatType type )
	{
		long orgVlaue = GetOriginalStatValue( type );
		long extVlaue = GetExtraStatValue( type );
        long healthClubValue = GetCurTrainingStatValue(type);
        // Each source level is converted separately and then added, so the result is generally not
        // the value of the combined level.
        return orgVlaue + extVlaue + healthClubValue;
	}

	public long GetOriginalStatValue( ST.StatType type )
	{
		int level = GetTrainingLevel( type );
		// Training levels use GetStatLevelToValue, while the extra and health-club levels use the
		// _forProfile variant with a third argument of 1.
		return CommonLogicFunc.GetStatLevelToValue( type, level );
	}

	public long GetExtraStatValue( ST.StatType type )
	{
		int level = GetExtraLevel( type );
		// A negative stored extra level is passed on as it is.
		return CommonLogicFunc.GetStatLevelToValue_forProfile( type, level, 1 );
	}

    /// <summary>
    /// 그동안 쌓아온 합숙 레벨을 계산
    /// </summary>
    public long GetCurTrainingStatValue(ST.StatType type)
    {
        int level = GetHealthClubTrainingLevel(type);
        // Reads the health-club dictionary, the same source as heatlrhClubTrainingLevelSum.
        return CommonLogicFunc.GetStatLevelToValue_forProfile(type, level, 1);
    }

	#endregion
}
