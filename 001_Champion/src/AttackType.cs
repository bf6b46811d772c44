/// <summary>The punch kind; Jab is 1, so (int)type - 1 indexes the per-kind arrays (BoxerStats, AiEvadeChance).</summary>
public enum AttackType
{
    Unknown = 0,
    Invalid = Unknown,
    None = Unknown,
    NONE = Unknown,
    Jab = 1,
    Hook,
    Uppercut,
}
