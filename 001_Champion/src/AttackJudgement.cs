/// <summary>How an attack landed; its name picks the skill sequence variant (SkillSystem).</summary>
public enum AttackJudgement
{
    Default,
    Counter,
    Critical,
}
