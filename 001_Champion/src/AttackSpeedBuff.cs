/// <summary>
/// OnEnter calls SetStatsScaling with 0 for the right, left and special speed bonus stats. OnExit
/// resets attack speed and calls RemoveStatsScaling for the same three. Both then call
/// ApplyForceValidate.
/// </summary>
public class AttackSpeedBuff : BaseBuff
{
    public AttackSpeedBuff(Character target, Evdebex.Skill.BuffItemData data, System.Collections.Generic.List<Evdebex.Skill.SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
    {

    }
    public override void OnEnter()
    {
        base.OnEnter();
        target.stats.SetStatsScaling(Evdebex.Stat.StatType.Bonus_RightSpeed, 0);
        target.stats.SetStatsScaling(Evdebex.Stat.StatType.Bonus_LeftSpeed, 0);
        target.stats.SetStatsScaling(Evdebex.Stat.StatType.Bonus_SpecialSpeed, 0);
        target.stats.ApplyForceValidate();
    }
    public override void OnExit()
    {
        // base.OnExit runs first, so the exit callback and replay end record fire before the
        // scalings are removed.
        base.OnExit();
        target.ResetAttackSpeed();
        target.stats.RemoveStatsScaling(Evdebex.Stat.StatType.Bonus_RightSpeed, 0);
        target.stats.RemoveStatsScaling(Evdebex.Stat.StatType.Bonus_LeftSpeed, 0);
        target.stats.RemoveStatsScaling(Evdebex.Stat.StatType.Bonus_SpecialSpeed, 0);
        target.stats.ApplyForceValidate();
    }
}
