namespace Evdebex.Skill
{
    /// <summary>Bit flags on an attack's result (AttackResult, damage label, replay); tested and set through FlagExtension.</summary>
    [System.Flags]
    public enum AttackFlag
    {
        None = 0,
        Critical = 1,
        Counter = 2,
        Down = 4,
        MegaPunch = 8,
        Skill = 16,
        SkillInvalidation = 32,
    }
}
