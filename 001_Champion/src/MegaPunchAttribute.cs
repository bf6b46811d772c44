/*
 * Holds one mega punch's serialized settings and feeds its asset names into preloading. Compile
 * walks the production steps and queues sequence and effect names, plus the down sequence, on the
 * PreloadData. CompileAttackNames collects the names of action steps into a set the caller
 * supplies. The step types handled by one method are not handled by the other. The getters return
 * the stored arrays themselves, so callers share them.
 */
using UnityEngine;
using System;

[Serializable]
public class MegaPunchAttribute : Champion.IPreloadable
{
    [SerializeField]
    protected string _ID;
    [SerializeField]
    protected int _SkillID;
    [SerializeField]
    protected MegaPunchType _MegaPunchType;
    /// <summary>
    /// The range applies only to the inspector slider; the getter returns the stored value without
    /// clamping.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    protected float _DamageHpRate;
    [SerializeField]
    protected MegaPunchProductionInfo[] _ProductionInfos;
    [SerializeField]
    protected string _DownAnimName;
    [SerializeField]
    protected AttackType _DownAttackType;
    [SerializeField]
    protected SideType _DownSideType;
    [SerializeField]
    protected string _DownSeqName;
    [SerializeField]
    protected bool _IsSuperArmor;
    [SerializeField]
    protected string[] _SkillEffectNames;

    public string ID
    {
        get { return _ID; }
    }

    public int skillId
    {
        get { return _SkillID; }
    }

    public MegaPunchProductionInfo[] productionInfos
    {
        get { return _ProductionInfos; }
    }

    public string downAnimName
    {
        get { return _DownAnimName; }
    }

    public string downSeqName
    {
        get { return _DownSeqName; }
    }

    public MegaPunchType megaPunchType
    {
        get { return _MegaPunchType; }
    }

    public AttackType downAttackType
    {
        get { return _DownAttackType; }
    }

    public SideType downSideType
    {
        get { return _DownSideType; }
    }

    public bool isSuperArmor
    {
        get { return _IsSuperArmor; }
    }

    public string[] skillEffectNames
    {
        get
        {
            return _SkillEffectNames;
        }
    }

    public float damageHpRate
    {
        get { return _DamageHpRate; }
    }

    public override string ToString()
    {
        return ID;
    }

    public void Compile(GameObject owner, PreloadData data)
    {
        // A null or empty step list also skips the down sequence, so a mega punch with no steps
        // preloads nothing.
        if (productionInfos != null && productionInfos.Length > 0)
        {
            foreach (MegaPunchProductionInfo info in productionInfos)
            {
                switch (info.type)
                {
                    // Both sequence kinds are preloaded the same way; action steps and any other
                    // type add nothing here.
                    case MegaPunchProductionType.Sequence:
                    case MegaPunchProductionType.SkippableSequence:
                        data.AddSequence(info.productionName);
                        break;
                    case MegaPunchProductionType.Effect:
                        data.AddEffect(info.productionName);
                        break;
                }
            }

            data.AddSequence(downSeqName);
        }
    }

    /// <summary>
    /// Unlike Compile, this only needs the array to be non-null, and the HashSet ignores repeats,
    /// so names from several attributes merge without duplicates.
    /// </summary>
    public void CompileAttackNames(System.Collections.Generic.HashSet<string> attacks)
    {
        if (productionInfos != null)
        {
            foreach (MegaPunchProductionInfo info in productionInfos)
            {
                switch (info.type)
                {
                    case MegaPunchProductionType.Action:
                    case MegaPunchProductionType.RandomAction:
                        attacks.Add(info.productionName);
                        break;
                }
            }
        }
    }
}
