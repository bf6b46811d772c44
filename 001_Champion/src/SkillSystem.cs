/*
 * Tracks one character's skills, the ability totals they grant, timed buffs, per-category
 * cooldowns and the running mega punch during a match. Skills enter through SetSkills, AddSkills
 * or AddSkill, which store the item, fold each ability into skillAbilityMap and the per-mode
 * cached sums, and register appearance weights and buff data; RemoveSkill undoes the same steps.
 * During play SkillExecute records the executing skill and its per-use ability totals and starts a
 * mega punch or a buff. OnAttackResult sends each result through the mega punch handler, the
 * active buffs, the buff-appearance roll and block-break effects. Buffs created while no round is
 * running, or while someone is down, wait in a pending list until round start or resume; round and
 * match events pause, clear or reset buffs, cooldowns and VIP options.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using Evdebex;
using Evdebex.Skill;
using Evdebex.MatchRound;
using Evdebex.Xml;
using Evdebex.Replay;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.Stat;

using Evdebex.Security;
using Champion.Skill;
using UnityEngine.EventSystems;

/// <summary>
/// Component bound to one Character, reached as target, that also receives round and match
/// callbacks through the handler interfaces it implements.
/// </summary>
public class SkillSystem : CharacterComponent, RoundEventHandler, Champion.IPreloadable, MatchEventHandler, IEventSystemHandler {
    /// <summary>
    /// Subscriptions go straight to superArmorSkill.onChange, which the constructor creates, so
    /// this event carries the super armor skill's own notifications.
    /// </summary>
    public event Action<Character, bool, bool> onSuperArmor
    {
        add { superArmorSkill.onChange += value; }
        remove { superArmorSkill.onChange -= value; }
    }

    /// <summary>
    /// Raised with true when a buff joins the active list and with false when RemoveBuff or
    /// RemoveBuffAll drops it; pending buffs raise nothing until they start.
    /// </summary>
    public event Action<Character, BuffItemData, bool> onBuff;

    /// <summary>
    /// Active buffs in insertion order; buffTable and buffGroups index the same buffs by main
    /// ability type and by group id, and AddBuff and RemoveBuff update all three together.
    /// </summary>
    protected List<BaseBuff> buffList = new List<BaseBuff>();
    protected Dictionary<SkillAbilityType, BaseBuff> buffTable = new Dictionary<SkillAbilityType, BaseBuff>();
    /// <summary>
    /// Holds at most one active buff per group id, because Dictionary.Add throws on a repeated key;
    /// CheckDuplicate reads it to refuse a second buff of a group.
    /// </summary>
    protected Dictionary<int, BaseBuff> buffGroups = new Dictionary<int, BaseBuff>();

    /// <summary>
    /// VIP option subsystem created in the constructor; the VIP methods below forward to it.
    /// </summary>
    protected VIPOptionSystem _vipOption;

    /// <summary>
    /// Owned skills keyed by skill id, one item per id; AddSkill replaces an existing item with the
    /// same id.
    /// </summary>
    private Dictionary<int, BaseSkillItem> _skills = new Dictionary<int, BaseSkillItem>();

    /// <summary>
    /// Skill lists per group; AddSkill strips the id from every group before adding it, so a skill
    /// id sits in at most one group list.
    /// </summary>
    private Dictionary<SkillGroup, List<BaseSkillItem>> groups = new Dictionary<SkillGroup, List<BaseSkillItem>>();

    /// <summary>
    /// Holds the ACTIVE-type skills, searched by FindSkillByAttackName and sampled by
    /// CheckSkillAppearRateUp.
    /// </summary>
    private ActiveSkillSystem activeSkills;

    /// <summary>
    /// Per-use ability totals of the skill now executing, one entry per SkillAbilityType;
    /// ResetSkillExecute zeroes every entry and SetSkillExecuteAbility adds to them.
    /// </summary>
    protected Dictionary<SkillAbilityType, float> skillExecuteAbilitys = new Dictionary<SkillAbilityType, float>(Enum.GetValues(typeof(SkillAbilityType)).Length);
    /// <summary>
    /// Every ability row of every owned skill, grouped by ability type; several rows may share one
    /// type.
    /// </summary>
    protected MultiSortedDictionary<SkillAbilityType, SkillAbilityItemData> skillAbilityMap = new MultiSortedDictionary<SkillAbilityType, SkillAbilityItemData>();
    /// <summary>
    /// For each use mode, an array indexed by the integer value of SkillAbilityType holding the
    /// summed values of all owned abilities of that mode; its length is the number of
    /// SkillAbilityType values.
    /// </summary>
    protected Dictionary<SkillUseAbleMode, ev_float[]> cachedSkillAbilitysValueMap = new Dictionary<SkillUseAbleMode, ev_float[]>();
    /// <summary>
    /// Skills whose abilities raise buff appearance chance, mapped to the ability row whose rate
    /// GetBuffAppearRateUp rolls; the first row registered for a skill stays.
    /// </summary>
    protected Dictionary<SkillItemData, SkillAbilityItemData> buffAppearRateUp = new Dictionary<SkillItemData, SkillAbilityItemData>();

    /// <summary>
    /// Buff data per skill id, filled while abilities are added and read by ExecuteBuff and
    /// GetBuffAppearRateUp.
    /// </summary>
    protected Dictionary<int, BuffItemData> buffItemDatas = new Dictionary<int, BuffItemData>();
    /// <summary>
    /// Extra gate per main ability type; CheckBuffExecutable lets a buff whose type has no entry
    /// through.
    /// </summary>
    protected Dictionary<SkillAbilityType, CheckBuffExecutablFunc> checkBuffExecutables = new Dictionary<SkillAbilityType, CheckBuffExecutablFunc>();

    /// <summary>
    /// Weighted pools of skill ids per control type, fed by SPECIFIC_SKILLCONTROL_SKILL_ON
    /// abilities; the constructor gives every control type except CONCUSSION a pool.
    /// </summary>
    protected Dictionary<SkillControlType, FilteredRandomWeight<int>> skillWeights = null;
    /// <summary>
    /// Buffs waiting for the round to run, keyed by buff id, so only one pending buff per id can
    /// exist.
    /// </summary>
    protected Dictionary<int, BaseBuff> delayBuffItemList = new Dictionary<int, BaseBuff>();

    BaseSkillItem _ExecutingSkill;
    /// <summary>
    /// Skills holding one of the RAGE_ABILITIES, keyed by skill id; OnRage sends each of them to
    /// the character again.
    /// </summary>
    private Dictionary<int, BaseSkillItem> executeOnRage = new Dictionary<int, BaseSkillItem>();

    /// <summary>
    /// Practice-mode heal moment in fixed time: OnAttackResult sets it ahead, Update heals once it
    /// is reached and stores -1 so the heal runs only once per schedule.
    /// </summary>
    protected float lastUpdateTime;
    /// <summary>
    /// Absolute Time.time at which each SkillPrioritiesType cooldown ends, indexed by the enum's
    /// integer value; 0 or any past time means ready.
    /// </summary>
    protected float[] skillCooltimes = new float[Enum.GetValues(typeof(SkillPrioritiesType)).Length];

    /// <summary>
    /// Time.time of the last OnHitDown, used by OnProcessCooltime to shift cooldowns across the
    /// down.
    /// </summary>
    protected float cooltimer = 0f;

    /// <summary>
    /// Handler running the current mega punch, or null; ExecuteMegaPunchSkill picks it and
    /// OnMegaPunchEnd, OnMegaPunchStop and Reset drop it.
    /// </summary>
    protected MegaPunchHandler megapunchHandler = null;
    /// <summary>
    /// One handler per MegaPunchType, indexed by the enum's integer value and filled by
    /// InitMegaPunchHandlers.
    /// </summary>
    protected MegaPunchHandler[] megapunchHandlers = new MegaPunchHandler[Enum.GetValues(typeof(MegaPunchType)).Length];
    public readonly int megaPunchAvailableCount = 1;

    protected static readonly int DefaultWeightTotal = 100;

    /// <summary>
    /// Seconds after the last attack result before the practice-mode heal fires.
    /// </summary>
    protected float hpFullUpTimeHandler = 1f;

    /// <summary>
    /// Scratch lists reused by every GetBuffAppearRateUp call: candidate skill ids and, in
    /// parallel, the cumulative upper bound of each candidate's rate.
    /// </summary>
    private BetterList<int> _candidateBuffList = new BetterList<int>();
    private BetterList<float> _candidateBuffList_rate = new BetterList<float>();

    protected ev_bool isApplyAllSkill = false;
     	
    /// <summary>
    /// Ability types that make a HACK_AFTER or STANCE skill with buff data register in
    /// executeOnRage.
    /// </summary>
    private static HashSet<SkillAbilityType> RAGE_ABILITIES = new HashSet<SkillAbilityType> {
        SkillAbilityType.ANGER_IGNORE_PAIN,
        SkillAbilityType.DAMAGE_RATE_UP_ON_RAGE,
        SkillAbilityType.RAGE_PER_HIT_UP,
        SkillAbilityType.MY_RAGE_DAMAGE_RATE_UP_ON_RAGE,
        SkillAbilityType.MY_RAGE_RECOVERY_RATE_UP_ON_RAGE
    };


    /// <summary>
    /// Zeroes the per-use totals, builds the weight pools, the mega punch handlers and the
    /// sub-systems, registers the buff gates and allocates one cached sum array per use mode.
    /// </summary>
    public SkillSystem(Character c) : base(c) {
        foreach (SkillAbilityType stype in Enum.GetValues(typeof(SkillAbilityType))) {
            skillExecuteAbilitys.Add(stype, 0.0f);
        }

        skillWeights = new Dictionary<SkillControlType, FilteredRandomWeight<int>>();
        foreach (SkillControlType type in Enum.GetValues(typeof(SkillControlType))) {
            // With no pool for CONCUSSION, SetExtraAppearChance skips that type and
            // AddSkillAbility's TryGetValue yields null for it, so no weight is added.
            if (type == SkillControlType.CONCUSSION) {
                continue;
            }
            skillWeights[type] = new FilteredRandomWeight<int>();
        }

        // Needs target, which the base constructor has already set.
        InitMegaPunchHandlers();

        superArmorSkill = new SuperArmorSkill(c);
        _vipOption = new VIPOptionSystem(c);
        activeSkills = new ActiveSkillSystem(c);

        // Each gate runs inside CheckBuffExecutable before a buff with that main ability type is
        // built.
        checkBuffExecutables.Add(SkillAbilityType.CONCUSSION_APPLY, new CheckBuffExecutablFunc(CheckShock));
        checkBuffExecutables.Add(SkillAbilityType.WEAVING_STUCK, new CheckBuffExecutablFunc(CheckWeavingStuck));
        checkBuffExecutables.Add(SkillAbilityType.ANGER_IGNORE_PAIN, new CheckBuffExecutablFunc(CheckAngerIgnorePain));
        checkBuffExecutables.Add(SkillAbilityType.WEAVING_BLOCK, new CheckBuffExecutablFunc(CheckWeavingBlock));
        checkBuffExecutables.Add(SkillAbilityType.ATTACK_SPPED_DOWN, new CheckBuffExecutablFunc(CheckAttackSpeedDown));
        checkBuffExecutables.Add(SkillAbilityType.HOOK_BLOCK, new CheckBuffExecutablFunc(CheckHookBlock));
        checkBuffExecutables.Add(SkillAbilityType.RAGE_RECOVERY_BLOCK, new CheckBuffExecutablFunc(CheckRageRecoveryBlock));

        // Arrays exist for every use mode up front so GetSkillAbilityValue and the add and remove
        // paths can index them directly.
        for (int id = 0; id < EnumUtil<SkillUseAbleMode>.Instance.EnumCount; id++) {
            cachedSkillAbilitysValueMap.Add(EnumUtil<SkillUseAbleMode>.Instance.EnumValues[id], new ev_float[Enum.GetValues(typeof(SkillAbilityType)).Length]);
        }

    }

    /// <summary>
    /// True when any active buff or any non-null pending buff reports spawned text.
    /// </summary>
    public bool isTextSpawned {
        get {
            bool spawned = false;
            for (int i = 0; i < buffList.Count; i++) {
                spawned |= buffList[i].isTextSpawned;
            }
            foreach (KeyValuePair<int, BaseBuff> pair in delayBuffItemList) {
                BaseBuff dBuff = pair.Value;
                if (dBuff == null) {
                    continue;
                }
                spawned |= dBuff.isTextSpawned;
            }
            return spawned;
        }
    }

    /// <summary>
    /// Builds a buff from a skill and either starts it or parks it. It gives up when the skill has
    /// no table data or no buff data, when a buff of the same group is active, when the type's gate
    /// refuses, or when the ability list is empty.
    /// </summary>
    public void AddBuff(BaseSkillItem skillItem) {
        // 버프가 없으면 리턴
        SkillItemData skillItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillItem.Skill_ID);
        if (skillItemData == null) {
            return;
        }

        // Buff아이템데이터, AbilityList 획득
        BuffItemData buffData = null;
        List<SkillAbilityItemData> abilitys = null;

        if (!SkillExtension.TryGetBuffItemData(ref buffData, skillItem, skillItemData, null)) {
            return;
        }
        // 중복이거나 Buff발동이 가능하지 않으면 리턴
        if (CheckDuplicate(buffData) || !CheckBuffExecutable(buffData)) {
            return;
        }

        abilitys = skillItem.GetBuffAbilityList(skillItemData, buffData);

        // Only an empty list stops here; a null list still goes on to CreateBuff.
        if (abilitys != null && abilitys.Count == 0) {
            return;
        }

        // CreateBuff always returns an object, so the null check below does not trigger with the
        // shown switch.
        BaseBuff newBuff = CreateBuff(buffData, abilitys);
        if (newBuff == null) {
            return;
        }

        // A buff whose id is already pending is dropped; this also keeps AddDelayBuff's
        // Dictionary.Add from throwing on a repeated id.
        if (!IsExistsDelayBuff(newBuff)) {
            // Starts now only while a round is running and nobody is down; otherwise the buff
            // waits for OnRoundStart or OnRoundResumeAfterDown.
            if (GameManager.rounding && !GameManager.instance.isSomeoneDown) {
                newBuff.OnEnter();
                AddBuff(newBuff);
            }
            else {
                AddDelayBuff(newBuff);
            }
        }
        // Logged for replay whenever a buff object was built, including when it was dropped as an
        // already pending id.
        GameManager.instance.OnReplayListener(target, ACTION_TYPE.TARGET_SKILL, skillItem.Skill_ID.ToString());

    }

    // 변수 설정 및 버프리스트 추가
    protected void AddBuff(BaseBuff newBuff) {
        buffList.Add(newBuff);
        // buffTable keeps the latest buff for each main ability type. buffGroups Add throws if
        // another active buff already has the same group, which CheckDuplicate guards.
        buffTable[newBuff.MainAbilityType] = newBuff;
        buffGroups.Add(newBuff.GroupId, newBuff);

        // A debuff landing on this character can enable clinch if CheckActivateClinchDebuffType
        // agrees.
        if (CheckActivateClinchDebuffType(newBuff)) {
            target.ClinchEnable();
        }

        if (onBuff != null) {
            onBuff(target, newBuff.buffItemData, true);
        }
    }

    // 지연 버프 추가
    private void AddDelayBuff(BaseBuff newBuff) {
        // A buff without data has no id to key on, so it is ignored.
        if (newBuff == null || newBuff.buffItemData == null) {
            return;
        }

        int buffID = newBuff.buffItemData.BuffID;
        delayBuffItemList.Add(buffID, newBuff);        
    }

    /// <summary>
    ///  지연 버프 중복 체크
    /// </summary>
    /// <param name="baseBuff"></param>
    /// <returns></returns>
    public bool IsExistsDelayBuff(BaseBuff baseBuff) {
        // An empty pending list answers false without reading the buff's data.
        if (delayBuffItemList == null || delayBuffItemList.Count == 0) {
            return false;
        }

        int key = baseBuff.buffItemData.BuffID;
        return delayBuffItemList.ContainsKey(key);
    }

    // 클린치 공격 버프인가
    protected bool CheckActivateClinchDebuffType(BaseBuff newBuff) {
        // Enables clinch only for a debuff aimed at TARGET while this character's
        // CLINCH_ATTACK_ON_DEBUFF_APPLIED value is above zero.
        if (newBuff.buffItemData.BuffType == BuffType.Debuff && newBuff.buffItemData.BuffTarget == BuffTarget.TARGET && target.GetPassiveSkillExecuteAbility(SkillAbilityType.CLINCH_ATTACK_ON_DEBUFF_APPLIED) > 0.0f) {
            // A groggy, downed or already clinch-enabled character is not switched into clinch
            // again.
            if ((target.isGroggy || target.isDown  || target.isClinchEnabled)) {
                return false;
            }
            else {
                return true;
            }
        }
        return false;
    }

    // 버프 삭제
    public void RemoveBuff(BaseBuff removeBuff) {
        // CreateBuff hands this method to every buff as its remover.
        if (removeBuff == null) {
            return;
        }

        buffList.Remove(removeBuff);
        BaseBuff tableBuff;
        // The table entry is cleared only when it points at this buff, so removing an older buff
        // of a type leaves a newer one in place.
        if (buffTable.TryGetValue(removeBuff.MainAbilityType, out tableBuff) && tableBuff == removeBuff) {
            buffTable.Remove(removeBuff.MainAbilityType);
            // Another active buff of the same main ability type takes the entry back.
            BaseBuff other = buffList.FindLast(b => b.MainAbilityType == removeBuff.MainAbilityType);
            if (other != null) {
                buffTable[removeBuff.MainAbilityType] = other;
            }
        }
        // The group entry goes whatever buff was stored under that group id.
        buffGroups.Remove(removeBuff.GroupId);

        if (onBuff != null) {
            onBuff(target, removeBuff.buffItemData, false);
        }
    }

    // 스킬 버프 모두 삭제
    private void RemoveBuffAll() {
        // Walks a copy so the loop is unaffected if buffList changes during OnExit, then empties
        // all four collections; pending buffs are dropped without OnEnter, OnExit or onBuff.
        List<BaseBuff> buffs = new List<BaseBuff>(buffList);
        for (int i = buffs.Count - 1; i >= 0; i--) {
            buffs[i].OnExit();
            if (onBuff != null) {
                onBuff(target, buffs[i].buffItemData, false);
            }
        }

        buffList.Clear();
        buffTable.Clear();
        buffGroups.Clear();
        delayBuffItemList.Clear();
    }

    // 스킬 버프 삭제
    private void RemoveBuffs(BaseBuff.RemoveFlag flag) {
        // Calls OnExit on the buffs whose remove flag matches; the collections are not edited
        // here.
        if (buffList.Count <= 0) {
            return;
        }
        List<BaseBuff> buffs = new List<BaseBuff>(buffList);
        // Iterates a copy from the end so changes to buffList during OnExit do not disturb the
        // loop.
        for (int i = buffs.Count - 1; i >= 0; i--) {
            BaseBuff buff = buffs[i];
            if (buff.CheckRemoveFlag(flag)) {
                buff.OnExit();
            }
        }
    }

    // 버프 파우즈
    private void PauseBuffs(bool pause) {
        // Touches active buffs only; pending buffs have not started and keep their state.
        if (buffList == null || buffList.Count == 0) {
            return;
        }
        for (int i = 0; i < buffList.Count; i++) {
            buffList[i].Paused = pause;
            buffList[i].PlayEffectStatus = !pause;
        }
    }

    // 스킬 버프 타입으로 삭제
    public bool RemoveBuffFromType(BuffType buffType, BuffTarget targetType) {
        // Returns true when at least one active buff matched both the buff type and the target;
        // matching buffs get OnExit from a copied list.
        if (buffList.Count <= 0) {
            return false;
        }
        List<BaseBuff> buffs = new List<BaseBuff>(buffList);
        bool ret = false;
        for (int i = buffs.Count - 1; i >= 0; i--) {
            BaseBuff buff = buffs[i];
            if (buff.buffItemData.BuffType == buffType && buff.buffItemData.BuffTarget == targetType) {
                buff.OnExit();
                ret = true;
            }
        }
        return ret;
    }

    // 버프 중복 체크
    private bool CheckDuplicate(BuffItemData buffData) {
        // No active buff means no conflict; otherwise a buff conflicts when its group id is
        // already active.
        if (buffList != null && buffList.Count == 0) {
            return false;
        }
        return buffGroups.ContainsKey(buffData.GroupID);
    }

    /// <summary>
    /// Same test as the BuffItemData overload, taking the group id directly.
    /// </summary>
    private bool CheckDuplicate(int groupID) {
        if (buffList != null && buffList.Count == 0) {
            return false;
        }
        return buffGroups.ContainsKey(groupID);
    }

    // 버프 생성
    private BaseBuff CreateBuff(BuffItemData buffData, List<SkillAbilityItemData> abilitys) {
        // Maps the main ability type to a buff class; seven rage-related types share
        // RageDamageIncreaseBuff and any other type gets a plain BaseBuff, so a buff is never null
        // from here.
        Action<BaseBuff> remover = RemoveBuff;
        switch (buffData.MainAbilityType) {
            case SkillAbilityType.WEAVING_BLOCK:
                return new WeavingBlockBuff(target, buffData, abilitys, remover);
            
            case SkillAbilityType.CONCUSSION_APPLY:
                return new ConcussionBuff(target, buffData, abilitys, remover);
            
            case SkillAbilityType.ANGER_IGNORE_PAIN:
                return new AngerIgnorePainBuff(target, buffData, abilitys, remover);
            
            case SkillAbilityType.ATTACK_SPPED_DOWN:
                return new AttackSpeedBuff(target, buffData, abilitys, remover);

            case SkillAbilityType.WEAVING_STUCK:
                return new WeavingStuckBuff(target, buffData, abilitys, remover);

            case SkillAbilityType.DAMAGE_RATE_UP_ON_RAGE:
            case SkillAbilityType.MY_RAGE_RECOVERY_RATE_UP_ON_RAGE:
            case SkillAbilityType.RAGE_PER_HIT_UP:
            case SkillAbilityType.MY_RAGE_DAMAGE_RATE_UP_ON_RAGE:
            case SkillAbilityType.RAGE_PER_BLOCKED_REDUCTION:
            case SkillAbilityType.RAGE_PER_COMBO_GO_ON:
            case SkillAbilityType.RAGE_PER_HIT_RECEIPT:
         
                return new RageDamageIncreaseBuff(target, buffData, abilitys, remover);
            default:
                return new BaseBuff(target, buffData, abilitys, remover);
        }
    }

    // 해당 버프가 ON 상태인지 여부 확인 
    public bool CheckBuffActivated(SkillAbilityType type) {
        // Reads the buffTable entry, the latest active buff of that type, and also requires it to
        // have started.
        BaseBuff willCheckBuff = null;
        buffTable.TryGetValue(type, out willCheckBuff);
        return (willCheckBuff != null && willCheckBuff.isStarted);
    }

    /// <summary>
    /// Returns 0 when no buff is active, when SkillExtension.CheckBuffAbility rejects the main
    /// type, or when no buff of that type is active; otherwise the stored buff reports the checked
    /// ability.
    /// </summary>
    public float GetBuffAbilityValue(SkillAbilityType mainAbilityType, SkillAbilityType checkAbilityType) {
        float value = 0f;

        if (buffList == null || buffList.Count == 0) {
            return value;
        }

        if (!SkillExtension.CheckBuffAbility(mainAbilityType)) {
            return value;
        }

        BaseBuff checkBuff = null;
        buffTable.TryGetValue(mainAbilityType, out checkBuff);
        if (checkBuff == null) {
            return value;
        }

        value = checkBuff.GetAbilityValue(checkAbilityType);
        return value;
    }

    /// <summary>
    /// Returns the live list, so changes by a caller alter the active buffs directly.
    /// </summary>
    public List<BaseBuff> GetActivatedBuffList() {
        return buffList;
    }

    // 강제 버프 스킬 발동 여부 체크 이곳에 등록
    protected delegate bool CheckBuffExecutablFunc(BuffItemData buffData);

    /// <summary>
    /// Types without a registered gate always pass.
    /// </summary>
    private bool CheckBuffExecutable(BuffItemData buffData) {
        CheckBuffExecutablFunc checkFunc = null;

        if (checkBuffExecutables.TryGetValue(buffData.MainAbilityType, out checkFunc)) {
            return checkFunc(buffData);
        }
        else {
            return true;
        }
    }

    private bool CheckShock(BuffItemData buffData) {
        // Shock needs the character standing and not groggy, its own Shock cooldown finished, and
        // the shared MotionBuff cooldown finished.
        if (target.isGroggy || target.isDown || target.CheckCompletedSkillCooltime(SkillPrioritiesType.Shock) == false) {
            return false;
        }
        return CheckCommonMotionBuffCooltime();
    }

    /// <summary>
    /// Depends only on the IgnorePain cooldown, not on the shared MotionBuff one.
    /// </summary>
    private bool CheckAngerIgnorePain(BuffItemData buffData) {
        return target.CheckCompletedSkillCooltime(SkillPrioritiesType.IgnorePain);
    }

    private bool CheckWeavingBlock(BuffItemData buffData) {
        return CheckCommonMotionBuffCooltime();
    }

    private bool CheckWeavingStuck(BuffItemData buffDatak) {
        return CheckCommonMotionBuffCooltime();
    }

    private bool CheckAttackSpeedDown(BuffItemData buffData) {
        return CheckCommonMotionBuffCooltime();
    }

    private bool CheckHookBlock(BuffItemData buffData) {
        return CheckCommonMotionBuffCooltime();
    }

    private bool CheckRageRecoveryBlock(BuffItemData buffData) {
        return CheckCommonMotionBuffCooltime();
    }

    /// <summary>
    /// Five gates share the MotionBuff cooldown, so while it runs none of those buff types can
    /// start.
    /// </summary>
    private bool CheckCommonMotionBuffCooltime() {
        return target.CheckCompletedSkillCooltime(SkillPrioritiesType.MotionBuff);
    }

    private bool IsExistSkill(int skillId) {
        return _skills.ContainsKey(skillId);
    }
   
    /// <summary>
    /// Replaces a group: every skill now in it is removed, then each new one is added. Example: a
    /// group holding ids 1 and 2 given ids 2 and 3 ends with 2 and 3, id 2 re-added fresh. A null
    /// list leaves the group unchanged.
    /// </summary>
    public void SetSkills(SkillGroup group, List<BaseSkillItem> newSkills) {
        if (newSkills == null) {
            return;
        }

        RemoveSkill(group);

        for (int i = 0; i < newSkills.Count; i++) {
            AddSkill(group, newSkills[i]);
        }
    }

  
    /// <summary>
    /// Appends to the group without removing what it already holds.
    /// </summary>
    public void AddSkills(SkillGroup group, List<BaseSkillItem> newSkills) {
        for (int i = 0; i < newSkills.Count; i++) {
            AddSkill(group, newSkills[i]);
        }
    }

    /// <summary>
    /// Registers one skill: items without table data are ignored, an existing item with the same id
    /// is removed first, then abilities, the type slot and the group list are updated.
    /// </summary>
    public void AddSkill(SkillGroup group, BaseSkillItem newSkill) {
        if (newSkill == null) {
            return;
        }
        SkillItemData data = BaseTable<int, SkillItemData, SkillContainer, SkillTable >. Instance.Get(newSkill.Skill_ID);
        if (data == null) {
            return;
        }

        // A skill added again under the same id first has the stored item removed, so its
        // abilities are not added a second time to the maps and cached sums.
        bool isOverlap = IsExistSkill(newSkill.Skill_ID);
        if (isOverlap) {
            RemoveSkill(newSkill.Skill_ID);
        }
        _skills[newSkill.Skill_ID] = newSkill;

        // 어빌리티를 사용하는 스킬의 경우 저장
        AddSkillAbility(newSkill, data);

        // ACTIVE skills go to activeSkills; MEGAPUNCH and STANCE each have a single slot that the
        // newest skill takes, and a stance is applied to the character at once.
        switch (data.Skill_Type) {
        case SkillType.ACTIVE:
            activeSkills.Add(newSkill);
            break;
        case SkillType.MEGAPUNCH:
            megapunchSkill = newSkill;
            break;
        case SkillType.STANCE:
            stanceSkill = newSkill;
            target.ApplyStance();
            break;
        }

        // The group list is created on first use; because RemoveSkill stripped the id from every
        // group, adding an owned id under another group moves it.
        var skills = GetSkillList(group);
        if (skills == null) {
            skills = new List<BaseSkillItem>();
            groups.Add(group, skills);
        }
        skills.Add(newSkill);
    }
    public void RemoveSkill(SkillGroup group) {
        // A missing or empty group is left as it is.
        var skills = GetSkillList(group);
        if (skills == null || skills.Count == 0) {
            return;
        }
        // Copies because RemoveSkill(int) edits the group lists with RemoveAll while this loop
        // runs.
        List<BaseSkillItem> filter = new List<BaseSkillItem>(skills);

        for (int i = 0; i < filter.Count; i++) {
            RemoveSkill(filter[i].Skill_ID);
        }
    }

    private BaseSkillItem GetSkill(int skillId) {
        BaseSkillItem item = null;
        _skills.TryGetValue(skillId, out item);
        return item;
    }
 
    /// <summary>
    /// Reverses AddSkill for one id: abilities come out of the maps and sums, the type slot is
    /// cleared, the item leaves _skills and every group list.
    /// </summary>
    public void RemoveSkill(int skillId) {
        BaseSkillItem item = GetSkill(skillId);
        if (item == null) {
            return;
        }
        SkillItemData data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skillId);
        if (data != null) {
            RemoveSkillAbility(item, data);
        } 

        switch (data.Skill_Type) {
        case SkillType.ACTIVE:
            activeSkills.Remove(item);
            break;
        case SkillType.MEGAPUNCH:
            megapunchSkill = null;
            break;
        case SkillType.STANCE:
            stanceSkill = null;
            target.ResetStance();
            break;
        }
        _skills.Remove(skillId);

        foreach (var skills in groups.Values) {
            skills.RemoveAll((p) => {
                return p.Skill_ID == skillId;
            });
        }
    }

    private List<BaseSkillItem> GetSkillList(SkillGroup group) {
        List<BaseSkillItem> skills = null;

        groups.TryGetValue(group, out skills);
        return skills;
    }

    /// <summary>
    /// For each control type with a non-empty pool, walks a fresh copy of all owned skills and adds
    /// or subtracts percentChance on their weights, moving to the next type at the first call that
    /// returns true.
    /// </summary>
    public void SetExtraAppearChance(int percentChance, bool isPlus) {
        foreach (SkillControlType type in Enum.GetValues(typeof(SkillControlType))) {
            if (skillWeights.ContainsKey(type) == false) {
                continue;
            }
            FilteredRandomWeight<int> weights = skillWeights[type];
            if (weights.isEmpty) {
                continue;
            }
            List<BaseSkillItem> allSkills = GetAllSkillItem();

            foreach (BaseSkillItem skill in allSkills) {
                SkillItemData itemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill.Skill_ID);
                if (itemData == null) { continue; }
                if (isPlus == true) {
                    if (weights.AddWeight(itemData.Skill_ID, percentChance) == true) {
                        break;
                    }
                }
                else {
                    if (weights.SubtractWeight(itemData.Skill_ID, percentChance) == true) {
                        break;
                    }
                }
            }
        }
    }

    public BaseSkillItem megapunchSkill { get; private set; }
    
    public BaseSkillItem stanceSkill { get; set; }

    /// <summary>
    /// Setting the executing skill recomputes activeSynergy: true only when a stance is set and the
    /// skill table links the stance with the new skill; clearing either side makes it false.
    /// </summary>
    public BaseSkillItem executingSkill {
        get { return _ExecutingSkill; }
        private set {
            _ExecutingSkill = value;

            if (stanceSkill != null && value != null) {
                activeSynergy = (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsLinkType(stanceSkill.Skill_ID, value.Skill_ID));
            }
            else {
                activeSynergy = false;
            }
        }
    }

    public bool activeSynergy { get; private set; }
    /// <summary>
    /// Set at game start from the two stances; see OnStartGame.
    /// </summary>
    public bool activeAdvantage { get; private set; }

    /// <summary>
    /// Table data of executingSkill; SkillExecute sets both together and ResetSkillExecute clears
    /// both.
    /// </summary>
    public SkillItemData executingSkillData { get; set; }

    /// <summary>
    /// Last skill executed; kept after ResetSkillExecute and cleared only by ResetLastUse or
    /// RemoveAll.
    /// </summary>
    public BaseSkillItem lastUseSkill { get; set; }
    public SkillItemData lastUseSkillData { get; set; }

    /// <summary>
    /// EndMegaPunch and StopMegaPunch only forward to the handler; megapunchHandler itself is
    /// cleared in OnMegaPunchEnd, OnMegaPunchStop and Reset.
    /// </summary>
    public void EndMegaPunch() {
        if (megapunchHandler != null) {
            megapunchHandler.End();
        }

    }
    public void StopMegaPunch() {
        if (megapunchHandler != null) {
            megapunchHandler.Stop();
        }
    }

    /// <summary>
    /// Collects prefab names and preloads sequences for both sides: the three basic attacks plus
    /// each skill's Skill_Param attack, the mega punch productions and down sequence, every held
    /// ability's effects and the VIP options.
    /// </summary>
    public void CompilePreloads(HashSet<string> prefabNames) {
        SideType[] sides = new SideType[] { SideType.Left, SideType.Right };
        AttackJudgement[] judgements = new AttackJudgement[] { AttackJudgement.Default, AttackJudgement.Counter, AttackJudgement.Critical };
        List<string> attackNames = new List<string>() { "Jab", "Hook", "Uppercut" };

        foreach (BaseSkillItem skill in _skills.Values) {
            if (skill == null || skill.data == null) {
                continue;
            }
            // attackNames is a list, so a name may repeat; prefabNames is a set, so names added
            // again collect only once.
            attackNames.Add(skill.data.Skill_Param);
        }

        if (megapunchSkill != null) {
            MegaPunchAttribute attribute = AttackAttributeTable.instance.GetMegaPunchAttribute(megapunchSkill.Skill_ID);
            if (attribute != null && attribute.productionInfos != null && attribute.productionInfos.Length > 0) {
                for (int sideIndex = 0; sideIndex < sides.Length; sideIndex++) {
                    SideType side = sides[sideIndex];
                    for (int infoIndex = 0; infoIndex < attribute.productionInfos.Length; infoIndex++) {
                        MegaPunchProductionInfo info = attribute.productionInfos[infoIndex];
                        // Sequence productions are preloaded through SequenceManager; effect
                        // productions are only recorded as prefab names.
                        switch (info.type) {
                        case MegaPunchProductionType.SkippableSequence:
                        case MegaPunchProductionType.Sequence:
                            MonoSingleton<SequenceManager>.instance.Preload(info.productionName, target, side);
                            MonoSingleton<SequenceManager>.instance.CompilePreloads(info.productionName, prefabNames, target, side);
                            break;
                        case MegaPunchProductionType.Effect:
                            if (!prefabNames.Contains(info.productionName)) {
                                prefabNames.Add(info.productionName);
                            }
                            break;
                        }
                    }
                    // The mega punch down sequence is preloaded once per side after that side's
                    // productions.
                    MonoSingleton<SequenceManager>.instance.Preload(attribute.downSeqName, target, side);
                    MonoSingleton<SequenceManager>.instance.CompilePreloads(attribute.downSeqName, prefabNames, target, side);
                }
            }
        }

        for (int nameIndex = 0; nameIndex < attackNames.Count; nameIndex++) {
            string attackName = attackNames[nameIndex];
            for (int sideIndex = 0; sideIndex < sides.Length; sideIndex++) {
                SideType side = sides[sideIndex];
                AttackAttribute attack = AttackAttributeTable.GetAttack(attackName, side);
                if (attack == null) {
                    continue;
                }

                string typeName = GameManager.RemoveDirectionFromTypeName(attack.ID);
                // Five sequences per attack and side: Down_, Miss_, and one Hit_ name for each of
                // the three judgements, all followed by the attack's type name.
                List<string> sequenceNames = new List<string>();
                sequenceNames.Add(string.Format("Down_{0}", typeName));
                sequenceNames.Add(string.Format("Miss_{0}", typeName));
                for (int judgementIndex = 0; judgementIndex < judgements.Length; judgementIndex++) {
                    string judgementName = EnumUtil<AttackJudgement>.Instance.GetEnumString(judgements[judgementIndex]);
                    sequenceNames.Add(string.Format("Hit_{0}_{1}", judgementName, typeName));
                }

                for (int seqIndex = 0; seqIndex < sequenceNames.Count; seqIndex++) {
                    MonoSingleton<SequenceManager>.instance.Preload(sequenceNames[seqIndex], target, side);
                    MonoSingleton<SequenceManager>.instance.CompilePreloads(sequenceNames[seqIndex], prefabNames, target, side);
                }

                string[] effectNames = attack._SkillEffectNames;
                if (effectNames != null) {
                    for (int effectIndex = 0; effectIndex < effectNames.Length; effectIndex++) {
                        string effectName = effectNames[effectIndex];
                        if (!prefabNames.Contains(effectName)) {
                            prefabNames.Add(effectName);
                        }
                    }
                }
            }
        }

        // Self and opponent effect names of every held ability type are added when not empty.
        foreach (SkillAbilityType abilityType in skillAbilityMap.keys) {
            SkillEffectData effectData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillEffect(abilityType);
            if (effectData == null) {
                continue;
            }
            if (!string.IsNullOrEmpty(effectData.EffectNameSelf) && !prefabNames.Contains(effectData.EffectNameSelf)) {
                prefabNames.Add(effectData.EffectNameSelf);
            }
            if (!string.IsNullOrEmpty(effectData.EffectNameOpponent) && !prefabNames.Contains(effectData.EffectNameOpponent)) {
                prefabNames.Add(effectData.EffectNameOpponent);
            }
        }

        // VIP effects go to prefabNames and VIP sequences are preloaded without a side or
        // character.
        if (vipOptionSystem != null) {
            PreloadData preloadData = new PreloadData();
            vipOptionSystem.Compile(target.gameObject, preloadData);
            foreach (string effectName in preloadData.effects) {
                prefabNames.Add(effectName);
            }
            foreach (string sequenceName in preloadData.sequences) {
                MonoSingleton<SequenceManager>.instance.Preload(sequenceName);
            }
        }
    }

    /// <summary>
    /// Fills PreloadData in three steps; effects and the mega punch compile only when owner is this
    /// character, while attacks compile for any owner with owner and player flags.
    /// </summary>
    public void Compile(GameObject owner, PreloadData data) {
        CompileEffect(owner, data);
        CompileAttacks(owner, data);
        CompileMegaPunch(owner, data);
    }

    private void CompileEffect(GameObject owner, PreloadData data) {
        bool isOwner = target.gameObject == owner;
        if (!isOwner) {
            return;
        }

        foreach (SkillAbilityType abilityType in skillAbilityMap.keys) {
            SkillEffectData effectData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillEffect(abilityType);
            if (effectData == null) {
                continue;
            }
            data.AddEffect(effectData.EffectNameSelf);
            data.AddEffect(effectData.EffectNameOpponent);
        }
    }

    private void CompileAttacks(GameObject owner, PreloadData data) {
        bool isOwner = owner == target.gameObject;
        bool isPlayer = GameManager.IsPlayer(owner);
        SideType[] sides = new SideType[] { SideType.Left, SideType.Right };
        // A set here, so repeated attack names are compiled once; the mega punch attribute adds
        // its own attack names.
        HashSet<string> attackNames = new HashSet<string>() { "Jab", "Hook", "Uppercut" };

        foreach (BaseSkillItem skill in _skills.Values) {
            if (skill == null || skill.data == null) {
                continue;
            }
            string skillParam = skill.data.Skill_Param;
            if (!attackNames.Contains(skillParam)) {
                attackNames.Add(skillParam);
            }
        }

        if (megapunchSkill != null) {
            MegaPunchAttribute attribute = AttackAttributeTable.instance.GetMegaPunchAttribute(megapunchSkill.Skill_ID);
            if (attribute != null) {
                attribute.CompileAttackNames(attackNames);
            }
        }

        foreach (string attackName in attackNames) {
            for (int i = 0; i < sides.Length; i++) {
                AttackAttribute attack = AttackAttributeTable.GetAttack(attackName, sides[i]);
                if (attack != null) {
                    attack.Compile(isOwner, isPlayer, data);
                }
            }
        }
    }

    private void CompileMegaPunch(GameObject owner, PreloadData data) {
        bool isOwner = target.gameObject == owner;
        if (!isOwner) {
            return;
        }
        if (megapunchSkill == null) {
            return;
        }

        MegaPunchAttribute attribute = AttackAttributeTable.instance.GetMegaPunchAttribute(megapunchSkill.Skill_ID);
        if (attribute == null) {
            return;
        }
        attribute.Compile(null, data);
    }

    /// <summary>
    /// All mega punch state properties fall back to false or 0 when no handler is running.
    /// </summary>
    public bool blockCommands {
        get {
            return megapunchHandler != null ? megapunchHandler.blockCommands : false;
        }
    }

    /// <summary>
    /// True when either the running mega punch grants super armor or the super armor skill is
    /// active.
    /// </summary>
    public bool isSuperArmor {
        get {
            bool superArmor = megapunchHandler != null ? megapunchHandler.isSuperArmor : false;
            bool superArmorByDown = superArmorSkill != null ? superArmorSkill.active : false;
            return superArmor || superArmorByDown;
        }
    }

    public float superArmorTime {
        get {
            return megapunchHandler != null ? megapunchHandler.superArmorTime : 0f;
        }
    }

    public float superArmorLeftTime {
        get {
            return megapunchHandler != null ? megapunchHandler.superArmorLeftTime : 0f;
        }
    }

    public float shieldValue {
        get {
            return megapunchHandler != null ? megapunchHandler.shieldValue : 0f;
        }
    }

    public float shieldLeftValue {
        get {
            return megapunchHandler != null ? megapunchHandler.shieldLeftValue : 0f;
        }
    }

    /// <summary>
    /// A mega punch counts only when its slot holds a skill with data.
    /// </summary>
    public bool hasMegaPunch {
        get {
            return megapunchSkill != null && megapunchSkill.data != null;
        }
    }

    public bool isPlayingMegaPunch {
        get {
            return megapunchHandler != null ? megapunchHandler.isPlaying : false;
        }
    }

    public bool dontRestoreBackground {
        get {
            return megapunchHandler != null ? megapunchHandler.dontRestoreBackground : false;
        }
    }

    public bool isAttackingMegaPunch {
        get {
            return megapunchHandler != null ? megapunchHandler.isAttacking : false;
        }
    }

    /// <summary>
    /// Created in the constructor and backs onSuperArmor and isSuperArmor.
    /// </summary>
    public SuperArmorSkill superArmorSkill { get; protected set; }

    /// <summary>
    /// Runs the mega punch handler, then the practice heal, then each active buff's update.
    /// </summary>
    public override void Update() {
        if (megapunchHandler != null) {
            megapunchHandler.Update();
        }

        if (GameManager.practiceMode) {
            // After Reset stores 0 here, the first Update in practice mode heals both fighters at
            // once, since fixed time is at least 0.
            if (Time.fixedTime >= lastUpdateTime && lastUpdateTime != -1) {
                GameManager.player.FullUpHealthRecovery();
                GameManager.enemy.FullUpHealthRecovery();
                lastUpdateTime = -1;
            }
        }

        // Index loop over the live list with the count read on each pass.
        for (int i = 0; i < buffList.Count; i++) {
            buffList[i].OnUpdate();
        }
    }

    /// <summary>
    /// Clears execution state and all cooldowns and drops the mega punch handler without calling
    /// Stop; skills and buffs stay.
    /// </summary>
    public override void Reset() {
        ResetSkillExecute();
        ResetAllSkillCooltime();
        megapunchHandler = null;

        lastUpdateTime = 0;
        cooltimer = 0f;
    }

    public void ResetLastUse() {
        lastUseSkill = null;
        lastUseSkillData = null;
    }

    /// <summary>
    /// Stops a running mega punch but keeps the handler reference until its stop callback or Reset.
    /// </summary>
    public override void Stop() {
        base.Stop();
        ResetSkillExecute();

        if (megapunchHandler != null) {
            megapunchHandler.Stop();
        }

        // Ends the super armor skill whenever any super armor is on, including armor that comes
        // only from the mega punch.
        if (isSuperArmor && superArmorSkill != null) {
            superArmorSkill.End(false);
        }
    }

    /// <summary>
    /// Public lookup by id; null when the skill is not owned.
    /// </summary>
    public BaseSkillItem GetSkillItem(int id) {
        BaseSkillItem retVal = null;
        if (_skills != null) {
            _skills.TryGetValue(id, out retVal);
        }
        return retVal;
    }

    /// <summary>
    /// Searches active skills only, not the passive, stance or mega punch slots.
    /// </summary>
    public BaseSkillItem FindSkillByAttackName(string attackName) {
        return activeSkills != null ? activeSkills.Find(attackName) : null;
    }

    /// <summary>
    /// Only ability types whose enum values lie from STAT_PARAMETER_STR_INCREASE through
    /// STAT_PARAMETER_CONTROL_INCREASE add extra stat levels; the value is cut to an int, so 3.7
    /// adds 3, and a type that maps to -1 adds nothing.
    /// </summary>
    private void RefreshStatVariation(SkillAbilityItemData data) {
        if ((int)data.AbilityType >= (int)SkillAbilityType.STAT_PARAMETER_STR_INCREASE
            && (int)data.AbilityType <= (int)SkillAbilityType.STAT_PARAMETER_CONTROL_INCREASE) {
            int value = (int)data.AbilityValue;
            int type = CommonLogicFunc.GetStatTypeFromSkillVariation(data.AbilityType);
            if (type != -1) {
                target.stats.AddExtraLevel((StatType)type, value);
            }
        }
    }

    /// <summary>
    /// Drops every skill, ability, active buff and weight without calling OnExit, raising onBuff or
    /// undoing stance and stat changes; pending buffs are kept.
    /// </summary>
    public void RemoveAll() {
        _skills.Clear();

        activeSkills.Clear();

        // Left empty; GetSkillExecuteAbility then returns 0 through TryGetValue, and SkillExecute
        // refills it through ResetSkillExecute before summing.
        skillExecuteAbilitys.Clear();
        skillAbilityMap.Clear();
        buffList.Clear();
        buffTable.Clear();
        buffGroups.Clear();
        buffAppearRateUp.Clear();
        buffItemDatas.Clear();
        executeOnRage.Clear();
        foreach (var pair in skillWeights.Values) {
            pair.Clear();
        }

        megapunchSkill = null;
        // Going through the property also resets activeSynergy to false.
        executingSkill = null;
        executingSkillData = null;
        lastUseSkill = null;
        lastUseSkillData = null;
        stanceSkill = null;

        // Zeroes the cached sums so later adds start from nothing.
        for (int modeIndex = 0; modeIndex < EnumUtil<SkillUseAbleMode>.Instance.EnumCount; modeIndex++) {
            for (int abilityIndex = 0; abilityIndex < EnumUtil<SkillAbilityType>.Instance.EnumCount; abilityIndex++) {
                cachedSkillAbilitysValueMap[EnumUtil<SkillUseAbleMode>.Instance.EnumValues[modeIndex]][abilityIndex] = 0f;
            }
        }
        ResetAllSkillCooltime();

        isApplyAllSkill = false;
    }

    /// <summary>
    /// Returns null while the character's skills are inactive; otherwise a random active skill for
    /// the control type.
    /// </summary>
    public BaseSkillItem CheckSkillAppearRateUp(SkillControlType type) {
        if (target.isSkillActive == false) {
            return null;
        }
        return activeSkills.Random(type);
    }


    /// <summary>
    /// ALWAYS and any mode not listed pass; ONLY_CLAN_MANAGE passes only in clan fight mode; a
    /// skill with no table data fails.
    /// </summary>
    private bool CheckSkillUseAbleMode(int skil_id) {
        SkillItemData itemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skil_id);
        if (itemData == null) {
            return false;
        }

        switch (itemData.UseAbleMode) {
            case SkillUseAbleMode.ALWAYS:
                return true;

            case SkillUseAbleMode.ONLY_CLAN_MANAGE:
                return (GameManager.instance.curGameMode != null
                && GameManager.instance.curGameMode.ModeId == GameType.ClanFightMode);

            default:
                return true;
        }
    }

    // 버프 등장확률 UP
    private BaseSkillItem GetBuffAppearRateUp(ref AttackResult result) {
        // Two rolls pick at most one skill. First a threshold in 0 to 100 is drawn; each eligible
        // skill whose invoke chance reaches it becomes a candidate and its rate is stacked into
        // cumulative bounds.
        if (_skills.Count == 0 || buffAppearRateUp.Count == 0 || result.type == AttackResultType.Invalid) {
            return null;
        }

        // Rounded to two decimals, like the second roll.
        float value = (float)(MathExt.RoundTo(UnityEngine.Random.Range(0f, 100f), 2));
        float accumRate = 0.0f;
        int? index = null;

        _candidateBuffList.Clear();
        _candidateBuffList_rate.Clear();

        foreach (var item in buffAppearRateUp) {
            SkillItemData skillData = item.Key;
            SkillAbilityItemData abilityData = item.Value;

            // HACK_AFTER and STANCE skills are always considered; other skill types only while a
            // skill is executing.
            if (skillData.Skill_Type != SkillType.HACK_AFTER && skillData.Skill_Type != SkillType.STANCE && executingSkillData == null) {
                continue;
            }

            // When this character is the hitter, the skill's control type must match the current
            // attack type.
            if (result.hitter.Equals(target)) {
                if (result.hitter.curAttack != null && SkillExtension.CheckSkillControlType(skillData.Control, result.hitter.curAttack.type) == false) {
                    continue;
                }
            }

            //클랜전 일때만 사용할 수 있는지?
            if (!CheckSkillUseAbleMode(skillData.Skill_ID)) {
                continue;
            }

            BuffItemData buffData = GetBuffItemData(skillData.Skill_ID);
            float rate = GameLogicFunc.CalcInvokeChance(result.hitter, result.target, skillData, abilityData, buffData);
            // Example: threshold 30 with rates 40, 50 and 20 keeps the first two with bounds 40
            // and 90.
            if (rate >= value) {
                _candidateBuffList.Add(skillData.Skill_ID);
                _candidateBuffList_rate.Add(accumRate + rate);

                accumRate += rate;
            }
        }

        float gate = 0.0f;
        // The second roll spans the stacked total, so wider rates win more often. Continuing the
        // example, 65 falls under the bound 90 and picks the second skill. With no candidates the
        // total is 0 and nothing is picked.
        float criteria = (float)(MathExt.RoundTo(UnityEngine.Random.Range(0f, accumRate), 2));

        for (int i = 0; i < _candidateBuffList_rate.size; i++) {
            gate = _candidateBuffList_rate[i];
            if (criteria <= gate) {
                index = _candidateBuffList[i];
                break;
            }
        }

        if (index.HasValue) {
            return _skills[index.Value];
        }
        return null;
    }

    private BuffItemData GetBuffItemData(int skillId) {
        BuffItemData itemData = null;
        if (buffItemDatas != null) {
            buffItemDatas.TryGetValue(skillId, out itemData);
        }
        return itemData;
    }

    /// <summary>
    /// Always returns a new list, empty when no skill is owned, so callers may change it freely.
    /// </summary>
    public List<BaseSkillItem> GetAllSkillItem() {
        if (_skills == null || _skills.Count == 0) {
            return new List<BaseSkillItem>();
        }
        return new List<BaseSkillItem>(_skills.Values);
    }

    /// <summary>
    /// Ignores skills that are not owned. A mega punch skill continues only if its mega punch
    /// starts, and HACK_AFTER and STANCE skills apply their buff first.
    /// </summary>
    public void SkillExecute(BaseSkillItem skillItem) {
        if (_skills == null || _skills.Count <= 0 || !_skills.ContainsKey(skillItem.Skill_ID)) {
            return;
        }

        SkillItemData skillItemData = SkillManager.instance.GetSkillItemData(skillItem.Skill_ID);

        if (skillItemData == null) return;

        switch (skillItemData.Skill_Type) {
        case SkillType.MEGAPUNCH: {
            if (!ExecuteMegaPunchSkill()) return;
            break;
        }
        case SkillType.HACK_AFTER:
        case SkillType.STANCE:
            ExecuteBuff(skillItem);
            break;
        }

        // Clearing first keeps the previous skill's totals from adding to this one's.
        ResetSkillExecute();
        executingSkill = skillItem;
        executingSkillData = skillItemData;
        lastUseSkill = skillItem;
        lastUseSkillData = skillItemData;

        // 스킬설정
        skillItemData.listAbilityId_1.ForEach(o => SetSkillExecuteAbility(skillItemData, o, skillItem.AbilityLevel_1));
        skillItemData.listAbilityId_2.ForEach(o => SetSkillExecuteAbility(skillItemData, o, skillItem.AbilityLevel_2));
        skillItemData.listAbilityId_3.ForEach(o => SetSkillExecuteAbility(skillItemData, o, skillItem.AbilityLevel_3));

    }

    /// <summary>
    /// A null skill, as GetBuffAppearRateUp returns when nothing is picked, does nothing.
    /// </summary>
    private void ExecuteBuff(BaseSkillItem skillItem) {
        if (skillItem == null) {
            return;
        }

        // 리플레이 중이면 버프를 걸지 않습니다. (리플레이에 저장된 버프 스킬 정보로 유저에게 부여)
        if (GameManager.instance.isReplayMatch) {
            return;
        }

        // Only skills with buff data stored by AddSkillAbility can apply a buff.
        BuffItemData buffData = null;
        buffItemDatas.TryGetValue(skillItem.Skill_ID, out buffData);
        if (buffData == null) {
            return;
        }

        // ME buffs go through this character's AddBuff; TARGET buffs are handed to the opponent's
        // ExecuteBuffSkill.
        switch (buffData.BuffTarget) {
        case BuffTarget.ME: {
            AddBuff(skillItem);
        }
        break;
        case BuffTarget.TARGET: {
            Character opponent = GameManager.GetOpponent(target);
            if (opponent != null) {
                opponent.ExecuteBuffSkill(skillItem);
            }
        }
        break;
        }
    }

    /// <summary>
    /// Sums into the per-use totals, so two abilities of one type add: 0.1 and 0.15 give 0.25.
    /// </summary>
    private void SetSkillExecuteAbility(SkillItemData skillItemData, int abilityId, int abilityLv) {

        SkillAbilityItemData data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(abilityId, abilityLv); 
        if (data == null) return;

        skillExecuteAbilitys[data.AbilityType] += data.AbilityValue;
    }

    /// <summary>
    /// Rebuilds the per-use totals with one zero entry per ability type and clears the executing
    /// skill, which also clears activeSynergy.
    /// </summary>
    public void ResetSkillExecute() {
        executingSkill = null;
        executingSkillData = null;

        skillExecuteAbilitys.Clear();
        SkillAbilityType[] types = EnumUtil<SkillAbilityType>.Instance.EnumValues;
        for (var i = 0; i < types.Length; i++) {
            skillExecuteAbilitys.Add(types[i], 0.0f);
        }
    }

    /// <summary>
    /// A type with no entry reads as 0.
    /// </summary>
    public float GetSkillExecuteAbility(SkillAbilityType type) {
        float value = 0.0f;
        if (skillExecuteAbilitys.TryGetValue(type, out value)) {
            return value;
        }
        else {
            return 0.0f;
        }
    }

    /// <summary>
    /// Adds every ability of the three tiers at the item's tier levels; null input does nothing.
    /// </summary>
    public void AddSkillAbility(BaseSkillItem skill, SkillItemData skillData) {
        if (skill == null || skillData == null) {
            return;
        }

        skillData.listAbilityId_1.ForEach(o => AddSkillAbility(skill, skillData, o, skill.AbilityLevel_1));
        skillData.listAbilityId_2.ForEach(o => AddSkillAbility(skill, skillData, o, skill.AbilityLevel_2));
        skillData.listAbilityId_3.ForEach(o => AddSkillAbility(skill, skillData, o, skill.AbilityLevel_3));

    }

    private void AddSkillAbility(BaseSkillItem skillItem, SkillItemData skillData, int abilityId, int abilityLv) {
        // This id marks an empty ability slot.
        if (abilityId == SkillExtension.defaultSkillAbilityId) {
            return;
        }

        SkillAbilityItemData abilityData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(abilityId, abilityLv);
        if (abilityData == null) {
            return;
        }

        skillAbilityMap.Add(abilityData.AbilityType, abilityData);

        // Sums into the skill's use mode. Example: two ALWAYS skills with value 5 for one type
        // give 10.
        if (cachedSkillAbilitysValueMap.ContainsKey(skillData.UseAbleMode)) {
            cachedSkillAbilitysValueMap[skillData.UseAbleMode][(int)abilityData.AbilityType] += abilityData.AbilityValue;
        }

        // The ability value becomes the skill's weight in the pool of its control type.
        if (abilityData.AbilityType == SkillAbilityType.SPECIFIC_SKILLCONTROL_SKILL_ON) {
            FilteredRandomWeight<int> outWeight;
            skillWeights.TryGetValue(skillData.Control, out outWeight);

            if (outWeight != null) {
                outWeight.Add(skillData.Skill_ID, (int)abilityData.AbilityValue);
            }
        }

        // Buff bookkeeping happens only for skills with buff data. HACK_AFTER and STANCE skills
        // register appearance-rate and rage abilities; other skills with BUFFITEM_APPEAR_CHANCE
        // register a BUFF_APPEAR_RATE_UP row from their buff ability list.
        BuffItemData buffData = null;
        if (SkillExtension.TryGetBuffItemData(ref buffData, skillItem, skillData, null)) {
            if (skillData.Skill_Type == SkillType.HACK_AFTER || skillData.Skill_Type == SkillType.STANCE) {
                bool isBuffIncreaseAbility = (
                    abilityData.AbilityType == SkillAbilityType.BUFF_APPEAR_RATE_UP 
                    || abilityData.AbilityType == SkillAbilityType.BUFF_APPEAR_RATE_UP_AFTER_ADVANTAGEUSE_SUCCESS);

                if (isBuffIncreaseAbility) { // 버프 등장확률 up
                    if (!buffAppearRateUp.ContainsKey(skillData)) {
                        buffAppearRateUp.Add(skillData, abilityData);
                    }
                }

                if (IsExecuteOnRage(abilityData.AbilityType) && !executeOnRage.ContainsKey(skillItem.Skill_ID)) {
                    executeOnRage.Add(skillItem.Skill_ID, skillItem);
                }
            }
            else if (abilityData.AbilityType == SkillAbilityType.BUFFITEM_APPEAR_CHANCE) {
                List<SkillAbilityItemData> list = skillItem.GetBuffAbilityList(skillData, buffData);

                if (list != null && list.Count > 0) {
                    for (int i = 0; i < list.Count; i++) {
                        // 버프 등장 확률 UP 목록 추가. 
                        if (list[i].AbilityType == SkillAbilityType.BUFF_APPEAR_RATE_UP) {
                            if (!buffAppearRateUp.ContainsKey(skillData)) {
                                buffAppearRateUp.Add(skillData, list[i]);
                            }
                        }
                    }
                }
            }
            // Stored for every skill with buff data, overwritten with the same kind of lookup for
            // each of its abilities.
            buffItemDatas[skillItem.Skill_ID] = buffData;
        }

        RefreshStatVariation(abilityData);
    }

    /// <summary>
    /// Reverses AddSkillAbility and returns false if any ability row was missing or not found;
    /// weights, rate-up entry, buff data and rage entry are removed regardless.
    /// </summary>
    private bool RemoveSkillAbility(BaseSkillItem skill, SkillItemData skillData) {
        if (skill == null || skillData == null) {
            return false;
        }
        bool success = true;
        skillData.listAbilityId_1.ForEach(o => success &= RemoveSkillAbility(skillData, o, skill.AbilityLevel_1));
        skillData.listAbilityId_2.ForEach(o => success &= RemoveSkillAbility(skillData, o, skill.AbilityLevel_2));
        skillData.listAbilityId_3.ForEach(o => success &= RemoveSkillAbility(skillData, o, skill.AbilityLevel_3));

        FilteredRandomWeight<int> outWeight;
        skillWeights.TryGetValue(skillData.Control, out outWeight);

        if (outWeight != null) {
            outWeight.Remove(skillData.Skill_ID);
        }

        buffAppearRateUp.Remove(skillData);
        buffItemDatas.Remove(skill.Skill_ID);

        if (executeOnRage.ContainsKey(skill.Skill_ID)) {
            executeOnRage.Remove(skill.Skill_ID);
        }

        return success;
    }

    /// <summary>
    /// Removes only the first matching row per ability, so a row held twice loses one copy per
    /// call, and subtracts its value from the mode's sum.
    /// </summary>
    private bool RemoveSkillAbility(SkillItemData skillData, int abilityId, int abilityLv) {
        if (abilityId == SkillExtension.defaultSkillAbilityId) {
            return true;
        }

        SkillAbilityItemData abilityData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(abilityId, abilityLv);
        if (abilityData == null) {
            return false;
        }

        if (!skillAbilityMap.ContainsKey(abilityData.AbilityType)) {
            return false;
        }

        int index = skillAbilityMap[abilityData.AbilityType].FindIndex(x => x.Ability_ID == abilityData.Ability_ID && x.Level == abilityData.Level);

        if (index >= 0) {
            skillAbilityMap[abilityData.AbilityType].RemoveAt(index);

            if (cachedSkillAbilitysValueMap.ContainsKey(skillData.UseAbleMode)) {
                cachedSkillAbilitysValueMap[skillData.UseAbleMode][(int)abilityData.AbilityType] = cachedSkillAbilitysValueMap[skillData.UseAbleMode][(int)abilityData.AbilityType] - abilityData.AbilityValue;
            }
            return true;
        }
        return false;
    }

    public List<SkillAbilityType> GetSkillAbilityTypeList() {
        // A copy, so callers can change it.
        return new List<SkillAbilityType>(skillAbilityMap.keys);
    }

    /// <summary>
    /// Returns 0 without a game mode. Otherwise the ALWAYS sum, plus the clan sum in clan fight
    /// mode: ALWAYS 10 and clan 5 give 15 there and 10 elsewhere.
    /// </summary>
    public float GetSkillAbilityValue(SkillAbilityType type) {
        if (GameManager.instance.curGameMode == null) {
            return 0.0f;
        }

        float generalModeValue = (float)(cachedSkillAbilitysValueMap[SkillUseAbleMode.ALWAYS][(int)type]);
        float additionalModeValue = 0.0f;

        var gameType = GameManager.instance.curGameMode.ModeId;
        switch (gameType) {
            case GameType.ClanFightMode:
                additionalModeValue = (float)(cachedSkillAbilitysValueMap[SkillUseAbleMode.ONLY_CLAN_MANAGE][(int)type]);
                break;
            default:
                break;
        }
        return generalModeValue + additionalModeValue;
    }

    /// <summary>
    /// Tests presence in the map, whatever the skill's use mode.
    /// </summary>
    public bool IsHaveSkillAbilityType(SkillAbilityType type) {
        return skillAbilityMap.ContainsKey(type);
    }

    public bool VIPOptionActivated(VIPOptionSystem.abilityType type) {
        return _vipOption.CheckActivated(type);
    }

    public float CalcVIPAbilityValue(VIPOptionSystem.abilityType type) {
        return _vipOption.CalcAbilityValue(type);
    }

    public VIPOptionSystem vipOptionSystem {
        get { return _vipOption; }
    }

    public void InitSkillAbility(VipOption option) {
        if (_vipOption != null) {
            _vipOption.InitVipOptionAbility(option);
        }
    }

    /// <summary>
    /// Stores the end time: at time 42 with a constant of 3 the cooldown ends at 45.
    /// </summary>
    public void ApplySkillCooltime(SkillPrioritiesType type) {
        float coolTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.SKILL_COOLTIME);

        skillCooltimes[(int)type] = Time.time + coolTime;
    }

    /// <summary>
    /// Returns the absolute end time, not the time left.
    /// </summary>
    public float GetSkillCooltime(SkillPrioritiesType type) {
        return skillCooltimes[(int)type];
    }

    /// <summary>
    /// Ready once Time.time reaches the stored end; a value of 0 is always ready.
    /// </summary>
    public bool CheckCompletedSkillCooltime(SkillPrioritiesType type) {
        return skillCooltimes[(int)type] <= Time.time;
    }

    public void ResetSkillCooltime(SkillPrioritiesType type) {
        skillCooltimes[(int)type] = 0;
    }

    public void ResetAllSkillCooltime() {
        for (int i = 0; i < skillCooltimes.Length; i++) {
            skillCooltimes[i] = 0;
        }
    }

    public void ResetVip() {
        if (vipOptionSystem != null) {
            vipOptionSystem.Reset();
        }
    }

    /// <summary>
    /// Mega punch first, then buffs, hit effects and block-break effects, then the practice heal is
    /// scheduled hpFullUpTimeHandler seconds ahead.
    /// </summary>
    public override void OnAttackResult(AttackResult result) {
        ProcAttackResultMegaPunch(result);
        ProcAttackResultBuffs(result);
        ProcAttackResultHit(result);
        ProcAttackResultBlockBreakResist(result);

        lastUpdateTime = Time.fixedTime + hpFullUpTimeHandler;
    }

    public override void OnFakeFunctionCall() {
        // With the Invalid type the hit, block and rate-up steps return at their first checks, so
        // only the mega punch handler and the buffs see this result.
        AttackResult fakeResult = new AttackResult(target, GameManager.GetOpponent(target), AttackResultType.Invalid, 0f, 0f, 0f, AttackFlag.Down, SkillAbilityType.INVALID);

        ProcAttackResultMegaPunch(fakeResult);
        ProcAttackResultBuffs(fakeResult);
        ProcAttackResultHit(fakeResult);
        ProcAttackResultBlockBreakResist(fakeResult);
        GetBuffAppearRateUp(ref fakeResult);
    }

    protected void ProcAttackResultMegaPunch(AttackResult result) {
        // A running handler receives every result; the super armor branch below runs only without
        // one.
        if (megapunchHandler != null) {
            megapunchHandler.OnAttackResult(result);
        }
        else {
            // 메가 펀치 발동중이 아닌 상태에서 다운 유예로 슈퍼아머를 하는 중에 메가펀치가 아니면서 유예가 아닌 슈퍼아머는 공격받으면 중단을 한다.
            if (result.type == AttackResultType.SuperArmor && target == result.target && superArmorSkill != null && !isAttackingMegaPunch && !target.isGroggy) {
                superArmorSkill.Start(false);
                superArmorSkill.ApplySuperArmorHit(
                    () => {
                        superArmorSkill.End(false);
                    },
                    null
                    );
            }
        }
    }

    protected void ProcAttackResultBuffs(AttackResult result) {
        for (int i = 0; i < buffList.Count; i++) {
            buffList[i].OnAttackResult(result);
        }
    }

    /// <summary>
    /// Acts only when this character landed a Hit or Damaged result.
    /// </summary>
    protected void ProcAttackResultHit(AttackResult result) {
        if (result.hitter != target) {
            return;
        }

        if (result.type != AttackResultType.Hit && result.type != AttackResultType.Damaged) {
            return;
        }

        // 버프 등장확률 UP
        if (!result.target.isDown) {
            BaseSkillItem skillBuffItem = GetBuffAppearRateUp(ref result);
            ExecuteBuff(skillBuffItem);
        }

        AttackAttribute attack = result.hitter.curAttack;
        if (attack != null) {
            // 공격자가 준 피해의 일부를 흡혈하는 기능
            float vampireDP = GameLogicFunc.CalcVampireDP(result.hitter, result.target, result.damageDP);
            // Heals and shows the effect only for a positive amount.
            if (vampireDP > 0) {
                target.ProcRecovery(0, vampireDP);
                ShowEffect(SkillAbilityType.HEAL_DP_PER_PLAYER_HIT);
            }
        }
    }

    /// <summary>
    /// When this character blocks a jab, hook or uppercut and owns the matching block-break
    /// ability, its effect is shown; other attack types return.
    /// </summary>
    protected void ProcAttackResultBlockBreakResist(AttackResult result) {
        if ((result.target != target) || (result.type != AttackResultType.Block) || result.hitter.curAttack == null) {
            return;
        }

        SkillAbilityType abilityType = SkillAbilityType.INVALID;
        switch (result.hitter.curAttack.type) {
        case AttackType.Jab:
            abilityType = SkillAbilityType.JAB_BLOCK_BREAK;
            break;
        case AttackType.Hook:
            abilityType = SkillAbilityType.HOOK_BLOCK_BREAK;
            break;
        case AttackType.Uppercut:
            abilityType = SkillAbilityType.UPPERCUT_BLOCK_BREAK;
            break;
        default:
            return;
        }

        if (IsHaveSkillAbilityType(abilityType) == false) {
            return;
        }

        ShowEffect(abilityType);
    }

    /// <summary>
    /// Shifts cooldowns across a down. Any cooldown still running at the down time is pushed back
    /// by the time since then, keeping its remaining time; others become 0. Example: down at 10
    /// with an end of 13, resumed at 18, gives 21, still 3 seconds.
    /// </summary>
    private void OnProcessCooltime() {
        for (int i = 0; i < skillCooltimes.Length; i++) {
            if (skillCooltimes[i] > cooltimer) {
                skillCooltimes[i] += Mathf.Max(0.0f, (Time.time - cooltimer));
            }
            else {
                skillCooltimes[i] = 0;
            }
        }
    }

    /// <summary>
    /// Starts every pending buff, empties the list, unpauses all active buffs and tells the round
    /// panel that buffs are active.
    /// </summary>
    private void OnProcessDelayBuff() {
        if (delayBuffItemList != null && delayBuffItemList.Count > 0) {
            foreach (KeyValuePair<int, BaseBuff> pair in delayBuffItemList) {
                BaseBuff dBuff = pair.Value;
                if (dBuff != null) {
                    dBuff.OnEnter();
                    AddBuff(dBuff);
                }
            }
        }
        delayBuffItemList.Clear();
        PauseBuffs(false);

        MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("RoundPanel", "OnActiveBuff", true);

    }

    //----------------------------------------------------------------
    // MatchEventHandler
    //----------------------------------------------------------------
    public void OnRoundStart() {
        // Pending buffs start when the round starts.
        OnProcessDelayBuff();
    }

    /// <summary>
    /// On resume, pending buffs start, then cooldowns are shifted by the down time, then VIP
    /// options resume.
    /// </summary>
    public void OnRoundResumeAfterDown() {
        OnProcessDelayBuff();
        OnProcessCooltime();
        OnProcessVIP();
    }

    private void OnProcessVIP() {
        _vipOption.OnRoundResumeAfterDown();
    }

    /// <summary>
    /// After the last configured round every buff and cooldown is cleared; after earlier rounds
    /// only buffs flagged for round end exit and the rest pause until the next start or resume.
    /// </summary>
    public void OnRoundEnd() {
        if (megapunchHandler != null) {
            megapunchHandler.Stop();
        }

        if (GameManager.available && Constants.available && GameManager.instance.currentRoundCount == Constants.instance.roundCount) {
            RemoveBuffAll();
            ResetAllSkillCooltime();
        }
        else {
            RemoveBuffs(BaseBuff.RemoveFlag.OnRoundEnd);
            PauseBuffs(true);
        }
        _vipOption.Finish(_vipOption.roundEndType);
    }

    /// <summary>
    /// activeAdvantage is true only when both fighters have a stance and the skill table marks this
    /// stance as advantaged over the opponent's.
    /// </summary>
    public void OnStartGame(MatchType matchType) {
        Character opponent = GameManager.GetOpponent(target);
        BaseSkillItem opponentStance = opponent.skillSystem.stanceSkill;

        if (stanceSkill != null && opponentStance != null) {
            activeAdvantage = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(stanceSkill.Skill_ID, opponentStance.Skill_ID);
        }
        else {
            activeAdvantage = false;
        }
    }

    /// <summary>
    /// Stops the mega punch, clears every buff and cooldown and resets VIP options.
    /// </summary>
    public void OnEndGame() {
        if (megapunchHandler != null) {
            megapunchHandler.Stop();
        }
        RemoveBuffAll();
        ResetAllSkillCooltime();
        ResetVip();
    }

    /// <summary>
    /// The base callback runs before the running handler's.
    /// </summary>
    public override void OnAttackHitEnd() {
        base.OnAttackHitEnd();
        if (megapunchHandler != null) {
            megapunchHandler.OnAttackHitEnd();
        }
    }

    public override void OnAttackEnd() {
        base.OnAttackEnd();
        if (megapunchHandler != null) {
            megapunchHandler.OnAttackEnd();
        }
    }

    //  해당 능력치는 OnRage에서 발동 (메가펀치 분노 다운 유예 발동하기 전에 버프를 적용해야하기 때문에)
    private bool IsExecuteOnRage(SkillAbilityType type) {
        return RAGE_ABILITIES.Contains(type);
    }

    /// <summary>
    /// Each skill holding a rage ability goes to the character's ExecuteBuffSkill again.
    /// </summary>
    public void OnRage() {
        foreach (var skillItem in executeOnRage.Values) {
            target.ExecuteBuffSkill(skillItem);
        }

    }

    // 그로기가 풀렸을 경우 버프를 지운다.
    public void OnRemoveBuff() {
        // Removes this character's own self-targeted buffs through the character.
        target.RemoveBuffFromType(BuffType.Buff, BuffTarget.ME);
    }

    /// <summary>
    /// One handler per mega punch type, reused for every mega punch of that type.
    /// </summary>
    protected void InitMegaPunchHandlers() {
        megapunchHandlers[(int)MegaPunchType.Buff] = new MegaPunchBuff(target);
        megapunchHandlers[(int)MegaPunchType.Control] = new MegaPunchControl(target);
        megapunchHandlers[(int)MegaPunchType.NonControl] = new MegaPunchNonControl(target);
        megapunchHandlers[(int)MegaPunchType.NONCONTROL_COMBO] = new MegaPunchNonControlCombo(target);
    }

    /// <summary>
    /// Forwards to a running handler, drops OnDown-flagged buffs when downer is this character, and
    /// records the time for OnProcessCooltime.
    /// </summary>
    public override void OnHitDown(Character downer) {
        if (megapunchHandler != null) {
            megapunchHandler.OnHitDown(downer);
        }

        if (downer == target) {
            RemoveBuffs(BaseBuff.RemoveFlag.OnDown);
        }

        cooltimer = Time.time;
    }

    /// <summary>
    /// Fails without a mega punch skill or attribute; otherwise clears queued commands, selects the
    /// handler by the attribute's type, then calls Init before Start.
    /// </summary>
    protected bool ExecuteMegaPunchSkill() {
        if (hasMegaPunch == false) {
            return false;
        }

        MegaPunchAttribute attribute = AttackAttributeTable.instance.GetMegaPunchAttribute(megapunchSkill.Skill_ID);
        if (attribute == null) {
            return false;
        }

        target.ClearQueuedCommands();
        megapunchHandler = megapunchHandlers[(int)attribute.megaPunchType];
        megapunchHandler.Init(attribute);
        megapunchHandler.Start();

        // Counts a use for the player's active mission.
        if (target == GameManager.player && MonoSingleton<SuperrichMissionManager>.instance.isMissionActive) {
            MonoSingleton<SuperrichMissionManager>.instance.CountUseMega();
        }

        return true;
    }

    /// <summary>
    /// Both end and stop clear execution and the handler for this character, but only end finishes
    /// the VIP mega punch option.
    /// </summary>
    public override void OnMegaPunchEnd(Character hitter) {
        if (target == hitter) {
            ResetSkillExecute();
            megapunchHandler = null;
            _vipOption.Finish(VIPOptionSystem.abilityType.megaPunch);
        }
    }

    public override void OnMegaPunchStop(Character hitter) {
        if (target == hitter) {
            ResetSkillExecute();
            megapunchHandler = null;
        }
    }

    /// <summary>
    /// A null skill counts as level 0.
    /// </summary>
    private int GetSkillLevel(BaseSkillItem skill) {
        return skill != null ? skill.GetSkillTotalLevel() : 0;
    }

    private int GetSkillMaxLevel(int skillId) {
        SkillItemData data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skillId);
        return data != null ? data.MaxLevel : 0;
    }

    /// <summary>
    /// Uses the second effect name when the executing skill is at its maximum level, else the
    /// first: level 5 of 5 picks the second. Nothing spawns if the list is too short, and playback
    /// follows attack speed.
    /// </summary>
    public void SpawnSkillEffect() {
        int effIndex = 0;
        if (executingSkill != null && executingSkillData != null) {
            int skillLevel = GetSkillLevel(executingSkill);
            int skillMaxLevel = GetSkillMaxLevel(executingSkill.Skill_ID);
            effIndex = (skillLevel == skillMaxLevel ? 1 : 0);
        }

        string[] effNames = target.curAttack._SkillEffectNames;
        if (effNames == null || effNames.Length <= effIndex) {
            return;
        }

        EffectObject eff = EffectObject.Create(target.gameObject, effNames[effIndex]);
        if (eff != null) {
            eff.playbackSpeed = target.attackSpeed;
            eff.Play();
        }
    }

    public void OnDownRecoveryComplete(bool vipExecute) {
        // VIP recovery runs only when the caller asks for it.
        if (vipExecute) {
            vipOptionSystem.OnDownRecoveryComplete();
        }
    }
}
