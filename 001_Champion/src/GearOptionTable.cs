/*
 * Turns gear option records into effects on a Character and into display text. Load reads the
 * option container through XmlUtil, builds the per-type apply functions once through
 * InitFuncTable, and passes each option its type's function through Init, keeping the options by
 * ID. Find runs Load on first use. The text methods get string-table keys for an option type from
 * the game item option table and fill them with parameters, which come from a per-type function in
 * optionNameParamTable or from the raw parameter string. Stat options may name a group stat, which
 * StatGroups expands into member stats before levels are added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Common;
using Evdebex.Xml;
using Evdebex.Stat;

public static class GearOptionTable
{
    /// <summary>
    /// Options keyed by ID, filled by Load; null until Load succeeds, which Find checks so that it
    /// loads on first use.
    /// </summary>
    private static Dictionary<int, GearOption> options = null;
    /// <summary>
    /// Apply function for each option type, built once by InitFuncTable. Types missing here give
    /// their options a null function in Load.
    /// </summary>
    private static Dictionary<GearOptionType, GearOption.GearOptionFunc> funcTable = null;
    /// <summary>
    /// Per-type builders of the format arguments used by GetOptionName and GetOptionDetailDesc. It
    /// is built only inside InitFuncTable, which Load calls, so Load (directly or through Find)
    /// must have run before either text method is used.
    /// </summary>
    private static Dictionary<GearOptionType, OptionParamFunc> optionNameParamTable = null;
    /// <summary>
    /// Returns null when the type has no name key. If the key is itself in the string table it is
    /// formatted with the parameters; otherwise the key is used as a format pattern, filled with
    /// the parameters, and the filled result is looked up as a key, so one pattern can choose among
    /// several entries by parameter.
    /// </summary>
    public static string GetOptionName(GearOptionType optionType, string optionParam)
    {
        Evdebex.GameItem.GearOptionTable table = Evdebex.GameItem.GearOptionTable.Instance;
        string optionNameID = table.GetOptionName(optionType);
        if (string.IsNullOrEmpty(optionNameID))
        {
            return null;
        }

        object[] param = null;
        OptionParamFunc paramFunc = null;
        // Types without a builder fall back to passing the raw parameter string as the single
        // format argument.
        optionNameParamTable.TryGetValue(optionType, out paramFunc);
        if (paramFunc != null)
        {
            param = paramFunc(optionType, optionParam);
        }
        else
        {
            param = new object[] { optionParam };
        }

        if (StringTable.Instance.IsExist(optionNameID))
        {
            return StringTable.Instance.Format(optionNameID, param);
        }
        else
        {
            return StringTable.Instance.GetItem(string.Format(optionNameID, param));
        }        
    }

    /// <summary>
    /// Works like GetOptionName but starts from the detail description key for the type, with the
    /// same builder lookup and the same two ways of resolving the key.
    /// </summary>
    public static string GetOptionDetailDesc(GearOptionType optionType, string optionParam)
    {
        Evdebex.GameItem.GearOptionTable table = Evdebex.GameItem.GearOptionTable.Instance;
        string optionNameID = table.GetOptionDetailDesc(optionType);
        if (string.IsNullOrEmpty(optionNameID))
        {
            return null;
        }

        object[] param = null;
        OptionParamFunc paramFunc = null;
        optionNameParamTable.TryGetValue(optionType, out paramFunc);
        if (paramFunc != null)
        {
            param = paramFunc(optionType, optionParam);
        }
        else
        {
            param = new object[] { optionParam };
        }

        if (StringTable.Instance.IsExist(optionNameID))
        {
            return StringTable.Instance.Format(optionNameID, param);
        }
        else
        {
            return StringTable.Instance.GetItem(string.Format(optionNameID, param));
        }
    }

    /// <summary>
    /// Succeeds only when the text is a whole number and SkillManager returns skill data for that
    /// ID; an unknown skill ID gives false with data left null.
    /// </summary>
    static bool TryParse(string optionParam, out SkillItemData data)
    {
        data = null;
        int skillID = 0;
        if (!String.IsNullOrEmpty(optionParam) && int.TryParse(optionParam, out skillID))
        {
            data = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillID);
        }

        return data != null;
    }

    /// <summary>
    /// Any integer is accepted and cast to StatType with no range check; on failure the out value
    /// is left as PunchOffense.
    /// </summary>
    static bool TryParse(string optionParam, out StatType stat)
    {
        stat = StatType.PunchOffense;
        int statInt = 0;
        if (!String.IsNullOrEmpty(optionParam) && int.TryParse(optionParam, out statInt))
        {
            stat = (StatType)statInt;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Same pattern as the stat overload: any integer is cast, and failure leaves
    /// AttackType.Invalid.
    /// </summary>
    static bool TryParse(string optionParam, out AttackType attack)
    {
        attack = AttackType.Invalid;
        int attackInt = 0;
        if (!String.IsNullOrEmpty(optionParam) && int.TryParse(optionParam,out attackInt))
        {
            attack = (AttackType)attackInt;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Used for attack-type parameters. Any integer is cast, and failure leaves
    /// SkillAttackType.Invalid for callers to test against.
    /// </summary>
    static bool TryParse(string optionParam, out SkillAttackType type)
    {
        type = SkillAttackType.Invalid;
        int typeInt = 0;
        if (!String.IsNullOrEmpty(optionParam) && int.TryParse(optionParam, out typeInt))
        {
            type = (SkillAttackType)typeInt;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an empty string for an unknown option ID. Otherwise it converts the level index to
    /// the option's value and formats that through the type-based overload.
    /// </summary>
    public static string GetOptionValueString(int optionID, int optionLevel)
    {
        GearOption option = Find(optionID);
        if (option == null)
        {
            return string.Empty;
        }

        return GetOptionValueString(option.Type, option.Param, option.GetValueFromLevelIndex(optionLevel));
    }

    /// <summary>
    /// Passes the stat and level value to CommonLogicFunc with a third argument of 1 and truncates
    /// the float result to int.
    /// </summary>
    public static int GetIntervalStatValue(StatType statType, int value)
    {
        return (int)CommonLogicFunc.GetStatLevelToValue_forProfile(statType,value, 1);
    }

    /// <summary>
    /// Returns null when the type's value description key is not in the string table. The switch
    /// picks the format argument per type.
    /// </summary>
    public static string GetOptionValueString(GearOptionType optionType, string optionParam, int value)
    {
        Evdebex.GameItem.GearOptionTable table = Evdebex.GameItem.GearOptionTable.Instance;
        string optionValueID = table.GetOptionValueDesc(optionType);
        if (!StringTable.Instance.IsExist(optionValueID))
        {
            return null;
        }

        object[] param = null;
        switch (optionType)
        {
            case GearOptionType.SkillGroup:
                SkillItemData data = null;
                if (TryParse(optionParam, out data))
                {
                    // For skill options the shown text is the skill's ability description for the
                    // value, not the raw number.
                    param = new object[] { data.Skill_ID.GetSkillAbilityDesc(0, value) };
                }
                break;
            case GearOptionType.STAT:
            case GearOptionType.NpcStatDown:
                StatType stat;
                if (TryParse(optionParam,out stat))
                {
                    // Stat options show the converted stat amount for the value rather than the
                    // level itself.
                    param = new object[] { GetIntervalStatValue(stat,value) };
                }
                break;
            case GearOptionType.ViscountRageIncrease:
                param = new object[] { GameLogicFunc.Option.CalcRageIncreaseOnGuard(value) };
                break;
            case GearOptionType.FighterStaminaRecoveryUp:
            case GearOptionType.FighterRageRecoveryUp:
                param = new object[] { value };
                break;
            default:
                // Types numbered above 10000 store values in thousandths, so 1500 is shown as 1.5;
                // other types show the value as is.
                if ((int)optionType > 10000)
                {
                    param = new object[] { value * 0.001f };
                }
                else
                {
                    param = new object[] { value };
                }
                break;
        }

        return StringTable.Instance.Format(optionValueID, param);
    }

    /// <summary>
    /// Extension method. Only SkillGroup options with an integer parameter give an icon, the
    /// skill's image name from SkillTable; every other type, and unknown skills, give null.
    /// </summary>
    public static string GetIconName(this GearOption option)
    {
        string icon = null;
        GearOptionType type = option.Type;
        switch (type)
        {
            case GearOptionType.SkillGroup:
                SkillItemData data = null;
                if (option.paramInt.HasValue)
                {
                    SkillTable.Items.TryGetValue(option.paramInt.Value, out data);
                    if (data != null)
                    {
                        icon = data.Skill_ImgName;
                    }
                }
                break;
        }

        return icon;
    }

    /// <summary>
    /// Returns a numeric amount for a few types and 0 for the rest. For SkillGroup the parameter is
    /// a skill ID and value is used as an index into that skill's level-1 ability list.
    /// </summary>
    public static int GetOptionValue(GearOptionType optionType, string optionParam, int value)
    {
        switch (optionType)
        {
            case GearOptionType.SkillGroup:
                int skillID = 0;
                if (int.TryParse(optionParam, out skillID))
                {
                    SkillItemData skill = SkillTable.Instance.Get(skillID);
                    if (skill == null)
                    {
                        return 0;
                    }

                    var abilities = skill.GetAbilityData(1);
                    return (int)abilities[value].GetAbilityValue();
                }
                break;
            case GearOptionType.STAT:
                // int.Parse throws FormatException when the parameter is not a whole number,
                // unlike the TryParse helpers used elsewhere.
                StatType stat = (StatType)int.Parse(optionParam);
                value = GetIntervalStatValue(stat,value);
                return value;
            case GearOptionType.NpcStatDown:
                StatType stat1 = (StatType)int.Parse(optionParam);
                value = GetIntervalStatValue(stat1, value);
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// Loads the table on first call; returns null for an ID that is not present.
    /// </summary>
    public static GearOption Find(int optionID)
    {
        if (options == null)
        {
            Load();
        }

        GearOption option = null;
        options.TryGetValue(optionID, out option);

        return option;
    }

    /// <summary>
    /// Returns the first option of the given type that the dictionary enumeration yields, or null
    /// when no option has that type.
    /// </summary>
    public static GearOption Find(GearOptionType typeD)
    {
        if (options == null)
        {
            Load();
        }

        foreach (var item in options.Where(t => t.Value.Type == typeD))
        {
            return item.Value;
        }

        return null;
    }

    /// <summary>
    /// Builds the format arguments for a name or description from the option type and its raw
    /// parameter text.
    /// </summary>
    private delegate object[] OptionParamFunc(GearOptionType optionType, string optionParam);

    /// <summary>
    /// Gives the localized skill name as the only argument, or null when the parameter is not a
    /// known skill ID.
    /// </summary>
    private static object[] GetOptionNameSkill(GearOptionType optionType, string optionParam)
    {
        object[] param = null;
        SkillItemData skillData = null;
        if (TryParse(optionParam, out skillData))
        {
            param = new object[] { StringTable.Instance.GetItem(skillData.Name) };
        }

        return param;
    }
    /// <summary>
    /// Passes the parsed StatType value itself as the argument, leaving its text form to the string
    /// table formatting.
    /// </summary>
    private static object[] GetOptionNameStat(GearOptionType optionType, string optionParam)
    {
        object[] param = null;
        StatType stat;
        if (TryParse(optionParam, out stat))
        {
            param = new object[] { stat };
        }

        return param;
    }

    /// <summary>
    /// Gives the localized attack name from the string table for the parsed attack type.
    /// </summary>
    private static object[] GetOptionNameAttackType(GearOptionType optionType, string optionParam)
    {
        object[] param = null;
        SkillAttackType type = SkillAttackType.Invalid;
        if (TryParse(optionParam, out type))
        {
            param = new object[] { StringTable.Instance.GetAttackName(type) };
        }

        return param;
    }

    private static Dictionary<StatType, StatType[]> statGroups = null;
    /// <summary>
    /// Built on first access. Each group stat maps to the stats it stands for; DODGE has two
    /// members where the others have three.
    /// </summary>
    private static Dictionary<StatType, StatType[]> StatGroups
    {
        get
        {
            if (statGroups == null)
            {
                statGroups = new Dictionary<StatType, StatType[]>()
                {
                    {
                        StatType.Attack,
                        new StatType[] {StatType.PunchOffense, StatType.KickOffense, StatType.DefenseOffense}
                    },
                    {
                        StatType.DEF,
                        new StatType[] {StatType.PunchDefense, StatType.KickDefense, StatType.DefenseDefense}
                    },
                    {
                        StatType.BALANCE,
                        new StatType[] {StatType.PunchBalance, StatType.KickBalance, StatType.DefenseBalance}
                    },
                    {
                        StatType.CRIT,
                        new StatType[] {StatType.PunchCrit, StatType.KickCrit, StatType.DefenseCrit}
                    },
                    {
                        StatType.DODGE,
                        new StatType[] {StatType.PunchDodge, StatType.KickDodge}
                    }
                };

                // ALL covers the sixteen StatType values numbered 0 through 15.
                var values = new StatType[16];
                for (int i = 0; i < values.Length; ++i)
                {
                    values[i] = (StatType)i;
                }

                statGroups[StatType.ALL] = values;
            }

            return statGroups;
        }
    }

    /// <summary>
    /// Returns null for any stat that is not a group key, and callers then apply the stat on its
    /// own.
    /// </summary>
    private static StatType[] GetStatGroup(StatType group)
    {
        StatType[] values = null;
        StatGroups.TryGetValue(group, out values);
        return values;
    }

    /// <summary>
    /// Returns without changes when the XML container is missing, so options stays as it was. Each
    /// call rebuilds options, but the function tables are built only once.
    /// </summary>
    public static void Load()
    {
        var container = XmlUtil.GetContainer(typeof(GearOptionContainer)) as GearOptionContainer;
        if (container == null)
        {
            return;
        }

        if (funcTable == null)
        {
            InitFuncTable();
        }

        options = new Dictionary<int, GearOption>();
        foreach (GearOption option in container.items)
        {
            // When IDs repeat, the first record wins and later ones are skipped.
            if (options.ContainsKey(option.ID))
            {
                continue;
            }

            GearOption.GearOptionFunc func = null;
            // A type not in funcTable leaves func null, and the option is still initialised and
            // stored.
            funcTable.TryGetValue(option.Type, out func);
            option.Init(func);
            options.Add(option.ID, option);
        }
    }

    /// <summary>
    /// Add throws on a duplicate key, so each type above must appear once; the indexer entries
    /// below overwrite instead. The name parameter table is built here as well, which ties
    /// GetOptionName to Load.
    /// </summary>
    private static void InitFuncTable()
    {
        funcTable = new Dictionary<GearOptionType, GearOption.GearOptionFunc>();
        funcTable.Add(GearOptionType.STAT, ApplyStat);
        funcTable.Add(GearOptionType.ChampionAttackUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.PunchAttackUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.DefenseAttackUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.SkillGroup, ApplySkill);
        funcTable.Add(GearOptionType.MegaPunchAttackUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.MegaPunchCriticalUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.SkillDamage, ApplySkillDamage);
        funcTable.Add(GearOptionType.RageInitGauge, ApplyRageInitGauge);
        funcTable.Add(GearOptionType.OffenseDefenseIncreaseOnCounter, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.AccuracyIncreaseOnCounter, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.EvasionIncreaseOnCounter, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.ViscountRageIncrease, ApplyRageGaugeIncreaseOnGuard);
        funcTable.Add(GearOptionType.EvasionMegaPunchRageIncrease, ApplyRageGaugeIncreaseOnEvadeMegaPunch);
        funcTable.Add(GearOptionType.ViscountInjuryRecovery, ApplyDamageRecoveryOnGuard);
        funcTable.Add(GearOptionType.FighterAccuracyUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterCriticalRateUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterOffenseDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.NpcStatDown, ApplyNpcStatDown);
        funcTable.Add(GearOptionType.EscapeReflectUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterEvasionUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterRageGainUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.DrunkAccuvasionIncrease, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.DrunkAccuracyUp, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.DrunkEvasionUp, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.DeuceCriticalHitRateIncrease, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.CounterAccuvasionIncrease, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.CounterAccuracyUp, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.CounterEvasionUp, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.DeuceEvasionRateUp, ApplyStanceSkillSynergy);
        funcTable.Add(GearOptionType.DrunkOffenseDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.HeavyOffenseDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.JabOffenseDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.UppercutOffenseDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.DrunkDuElAttackUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.BanmuGunOffenseDefenseUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterStaminaConsumeDown, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FighterStamanaConsumeDown, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.FineArtStaminaConsumDown, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.BanmuGunRageGainUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.ChampionRageGainUp, ApplySpecialExtraLevel);
        funcTable.Add(GearOptionType.SkillHitCriticalUp, ApplyStatAttackType);
        funcTable.Add(GearOptionType.HitCriticalDamageUp, ApplyStatAttackType);
        funcTable.Add(GearOptionType.Accuracy, ApplyStatAttackType);
        funcTable.Add(GearOptionType.Dodge, ApplyStatAttackType);
        funcTable.Add(GearOptionType.Critical, ApplyStatAttackType);
        funcTable[GearOptionType.KnockBack] = ApplyStatAttackType;
        funcTable[GearOptionType.TrueDamage] = ApplyStatAttackType;
        funcTable[GearOptionType.HitDamageUp] = ApplyStatAttackType;
        funcTable[GearOptionType.HitDefenseUp] = ApplyStatAttackType;
        funcTable[GearOptionType.HitAccuracyUp] = ApplyStatAttackType;
        funcTable[GearOptionType.HitDodgeUp] = ApplyStatAttackType;

        optionNameParamTable = new Dictionary<GearOptionType, OptionParamFunc>();
        optionNameParamTable[GearOptionType.SkillGroup] = GetOptionNameSkill;
        optionNameParamTable[GearOptionType.SkillDamage] = GetOptionNameSkill;
        optionNameParamTable[GearOptionType.STAT] = GetOptionNameStat;
        optionNameParamTable[GearOptionType.NpcStatDown] = GetOptionNameStat;
        optionNameParamTable[GearOptionType.KnockBack] = GetOptionNameAttackType;
        optionNameParamTable[GearOptionType.TrueDamage] = GetOptionNameAttackType;
        optionNameParamTable[GearOptionType.HitDamageUp] = GetOptionNameAttackType;
        optionNameParamTable[GearOptionType.HitDefenseUp] = GetOptionNameAttackType;
        optionNameParamTable[GearOptionType.HitAccuracyUp] = GetOptionNameAttackType;
        optionNameParamTable[GearOptionType.HitDodgeUp] = GetOptionNameAttackType;
    }

    /// <summary>
    /// Adds the level's extra value to the character's stat. A group stat such as Attack adds the
    /// same amount to each member: PunchOffense, KickOffense and DefenseOffense.
    /// </summary>
    private static void ApplyStat(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null || !option.paramInt.HasValue)
        {
            return;
        }

        if (option.Type != GearOptionType.STAT)
        {
            return;
        }

        StatType type = (StatType)option.paramInt.Value;
        // Negative table values are raised to 0, so this option can never lower a stat.
        int extraLevel = Mathf.Max(0, option.GetValueFromLevelIndex(level));
        StatType[] group = GetStatGroup(type);
        if (group != null && group.Length > 0)
        {
            foreach (var item in group)
            {
                character.stats.AddExtraLevel(item, extraLevel);
            }
        }
        else
        {
            character.stats.AddExtraLevel(type, extraLevel);
        }
    }

    /// <summary>
    /// Applies to the opponent that GameManager returns for the wearer, not to the wearer; nothing
    /// happens when there is no opponent.
    /// </summary>
    private static void ApplyNpcStatDown(object target, GearOption option, int optionLevel)
    {
        Character character = target as Character;
        Character oppenent = GameManager.GetOpponent(character);
        if (oppenent == null || option == null || !option.paramInt.HasValue)
        {
            return;
        }

        if (option.Type != GearOptionType.NpcStatDown)
        {
            return;
        }

        StatType type = (StatType)option.paramInt.Value;
        // Same non-negative clamp and group expansion as ApplyStat, but recorded as NPC stat-down
        // levels.
        int extraLevel = Mathf.Max(0, option.GetValueFromLevelIndex(optionLevel));
        StatType[] group = GetStatGroup(type);

        if (group != null && group.Length > 0)
        {
            foreach (var item in group)
            {
                oppenent.stats.AddNpcStatDownLevel(item, extraLevel);
            }
        }
        else
        {
            oppenent.stats.AddNpcStatDownLevel(type, extraLevel);
        }
    }

    /// <summary>
    /// Stores the level's value under the option type itself, so one function serves many bonus
    /// types. Unlike ApplyStat, negative values are passed through unchanged.
    /// </summary>
    private static void ApplySpecialExtraLevel(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        character.stats.AddSpecialExtraLevel(option.Type, option.GetValueFromLevelIndex(level));
    }

    /// <summary>
    /// Pairs of option types share a skill key. The option parameter is parsed as a SkillAttackType
    /// number, and int.Parse throws if it is not numeric.
    /// </summary>
    private static void ApplyStanceSkillSynergy(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        string skillKey = string.Empty;
        switch (option.Type)
        {
            case GearOptionType.DrunkAccuvasionIncrease:
            case GearOptionType.CounterAccuvasionIncrease:
                skillKey = SkillTable.Instance.COUNTERMASTER;
                break;
            case GearOptionType.DrunkAccuracyUp:
            case GearOptionType.CounterAccuracyUp:
                skillKey = SkillTable.Instance.GROGGYHUNT;
               break;
            case GearOptionType.DrunkEvasionUp:
            case GearOptionType.CounterEvasionUp:
                skillKey = SkillTable.Instance.LUCKYPUNCH;
                break;
            case GearOptionType.DeuceCriticalHitRateIncrease:
            case GearOptionType.DeuceEvasionRateUp:
                skillKey = SkillTable.Instance.STAMANABURNING;
                break;
            default:
                break;
        }

        // Types outside the switch leave the key empty, and nothing is added for them.
        if(skillKey != string.Empty)
        {
            character.stats.AddStanceSkillSynergy(option.Type, skillKey, (SkillAttackType)int.Parse(option.Param),
                option.GetValueFromLevelIndex(level));
        }
    }

    /// <summary>
    /// Needs a skill system on the character. The parameter is the skill ID, and the skill item
    /// carries both this level's value and the value at the maximum level, then joins the Gear
    /// skill group.
    /// </summary>
    private static void ApplySkill(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || character.skillSystem == null || option == null || option.Type != GearOptionType.SkillGroup)
        {
            return;
        }
        
        if (option.paramInt.HasValue)
        {
            int id = option.paramInt.Value;
            int value = option.GetOptionValue(level);
            int max = option.GetOptionValueMaxLevel();
            MegaPunchSkillItem item = new MegaPunchSkillItem();
            item.Set(id, value, max);
            character.skillSystem.AddSkill(Champion.Skill.SkillGroup.Gear, item);
        }
    }

    /// <summary>
    /// The parameter is a skill ID; the value is stored against both the option type and that
    /// skill.
    /// </summary>
    private static void ApplySkillDamage(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        if (option.Type != GearOptionType.SkillDamage)
        {
            return;
        }

        int skillID = Convert.ToInt32(option.Param);
        character.stats.AddOptionValue(option.Type, skillID, option.GetValueFromLevelIndex(level));
    }

    private static void ApplyRageInitGauge(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        if (option.Type != GearOptionType.RageInitGauge)
        {
            return;
        }

        // The table value is a percent of the gauge: 30 gives 0.3, and anything at or above 100 is
        // clamped to 1.
        int value = option.GetValueFromLevelIndex(level);
        float rageInitValue = Mathf.Clamp01(value * 0.01f);
        character.SetRageInitGauge(rageInitValue);
    }

    /// <summary>
    /// The value is converted by GameLogicFunc and added only when the character has a RageSystem
    /// component; otherwise the option has no effect.
    /// </summary>
    private static void ApplyRageGaugeIncreaseOnGuard(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        int value = option.GetValueFromLevelIndex(level);
        float rageIncrease = GameLogicFunc.Option.CalcRageIncreaseOnGuard(value);
        var system = character.GetCharacterComponent<RageSystem>() as RageSystem;
        if (system != null)
        {
            system.AddGaugeIncreaseOnGuard(rageIncrease);
        }
    }

    /// <summary>
    /// Same flow as the guard variant, but it feeds the gauge gain applied on evading a mega punch.
    /// </summary>
    private static void ApplyRageGaugeIncreaseOnEvadeMegaPunch(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        int value = option.GetValueFromLevelIndex(level);
        float rageIncrease = GameLogicFunc.Option.CalcRageIncreaseOnEvadeMegaPunch(value);
        var system = character.GetCharacterComponent<RageSystem>() as RageSystem;
        if (system != null)
        {
            system.AddGaugeIncreaseOnEvadeMegaPunch(rageIncrease);
        }
    }

    /// <summary>
    /// The parameter is read as a float rate and float.Parse throws on bad text. The level value is
    /// a percent speed floored at 1: 150 gives 1.5, while 50 gives 1.
    /// </summary>
    private static void ApplyDamageRecoveryOnGuard(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        int value = option.GetValueFromLevelIndex(level);
        float increaseRate = float.Parse(option.Param);
        float recoverySpeed = Mathf.Max(1, value * 0.01f);
        var system = character.GetCharacterComponent<DamageRecovery>() as DamageRecovery;
        if (system != null)
        {
            system.IncreaseRecoveryOnGuard(increaseRate, recoverySpeed);
        }
    }

    /// <summary>
    /// Returns without effect when the parameter is not an integer. All spreads the value over
    /// every attack type from Jab through god_hand inclusive, by enum number.
    /// </summary>
    private static void ApplyStatAttackType(object target, GearOption option, int level)
    {
        var character = target as Character;
        if (character == null || option == null)
        {
            return;
        }

        SkillAttackType type = SkillAttackType.Invalid;
        if (!TryParse(option.Param, out type))
        {
            return;
        }

        int value = option.GetValueFromLevelIndex(level);

        if (type == SkillAttackType.All)
        {
            for (var i = SkillAttackType.Jab; i <= SkillAttackType.god_hand; ++i)
            {
                character.stats.AddOptionValue(option.Type, (int)i, value);
            }
        }
        else
        {
            character.stats.AddOptionValue(option.Type, (int)type, value);
        }
    }

    /// <summary>
    /// Sprite name built from the rarity number, such as optiongrade3 for rarity 3.
    /// </summary>
    public static string GetRarityIconName(int rarity)
    {
        return string.Format("optiongrade{0}", rarity);
    }

    /// <summary>
    /// String table ID for the rarity colour, such as Popup_GlovesInfo_GlovesOption_2color for
    /// rarity 2.
    /// </summary>
    public static string GetRarityColorStringID(int rarity)
    {
        return string.Format("Popup_GlovesInfo_GlovesOption_{0}color", rarity);
    }

    #region get options

    /// <summary>
    /// Searches the item's option groups in list order and returns the first option with the given
    /// group type, or null when there is none.
    /// </summary>
    public static GearOption FindOption(GearItemData gearData, GearOptionGroupType type)
    {
        if (gearData == null || gearData.OptionGroupIDs == null || gearData.OptionGroupIDs.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < gearData.OptionGroupIDs.Count; ++i)
        {
            var optionID = gearData.OptionGroupIDs[i];
            Dictionary<int, GearOption>  dict = Evdebex.GameItem.GearOptionTable.Instance.GetOptionGroup(optionID);
            foreach (var item in dict.Values)
            {
                if (item.GroupType == type)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Like FindOption but collects every match across all groups; it returns null when the item
    /// has no groups and an empty array when groups exist but none match.
    /// </summary>
    public static GearOption[] FindOptions(GearItemData gearData, GearOptionGroupType type)
    {
        if (gearData == null || gearData.OptionGroupIDs == null || gearData.OptionGroupIDs.Count == 0)
        {
            return null;
        }

        List<GearOption> list = new List<GearOption>();
        for (int i = 0; i < gearData.OptionGroupIDs.Count; ++i)
        {
            var optionID = gearData.OptionGroupIDs[i];
            Dictionary<int, GearOption> dict = Evdebex.GameItem.GearOptionTable.Instance.GetOptionGroup(optionID);
            foreach (var item in dict.Values)
            {
                if (item.GroupType == type)
                {
                    list.Add(item);
                }
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Works on the options already placed on a gear item instance, skipping null entries.
    /// </summary>
    public static GearOption FindOption(GearItem gear, GearOptionGroupType type)
    {
        if (gear == null || gear.Options == null || gear.Options.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < gear.Options.Count; ++i)
        {
            var option = gear.Options[i];
            if (option != null && option.GroupType == type)
            {
                return option;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null for an item without options and an empty array when none match the group type.
    /// </summary>
    public static GearOption[] FindOptions(GearItem gear, GearOptionGroupType type)
    {
        if (gear == null || gear.Options == null || gear.Options.Count == 0)
        {
            return null;
        }

        List<GearOption> list = new List<GearOption>();
        for (int i = 0; i < gear.Options.Count; ++i)
        {
            var option = gear.Options[i];
            if (option != null && option.GroupType == type)
            {
                list.Add(option);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Orders options for display: the first option, then Swing options, then those that are
    /// neither Hand nor Swing. A Hand option appears only when it is the first. Returns null when
    /// the item has no options.
    /// </summary>
    public static List<GearOption> GetSortOptions(GearItem item)
    {
        List<GearOption> options = new List<GearOption>();
        if (item.Options.Count <= 0)
        {
            return null;
        }

        options.Add(item.Options[0]);
        
        List<GearOption> swings = item.Options.FindAll((option) => { return option.GroupType == GearOptionGroupType.Swing; });
        if (swings != null)
        {
            options.AddRange(swings);
        }

        List<GearOption> others = item.Options.FindAll((option) => { return option.GroupType != GearOptionGroupType.Hand && option.GroupType != GearOptionGroupType.Swing; });
        if(others != null)
        {
            options.AddRange(others);
        }

        return options;
    }

    #endregion // get options
}
