/// <summary>What an attack did to its target.</summary>
public enum AttackResultType
{
    Invalid,
    Hit,
    Miss,
    Block,
    PerfectBlock,
    BlockBreak,
    Damaged,
    SuperArmor,
    MegaArmor,
    MegaPunch,
    Clinch,
}
