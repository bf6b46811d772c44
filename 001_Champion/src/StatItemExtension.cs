using Evdebex.Common;
using Evdebex.Stat;

/// <summary>The user level a stat's current training row needs (its limit break), 0 when it needs none.</summary>
public static class StatItemExtension
{
    public static int GetStatLimitBreakLevel(this StatItem stat)
    {
        return stat != null ? CommonLogicFunc.GetStatLimitBreakLevel(stat) : 0;
    }
}
