/// <summary>Stat categories of the profile stats tab's go-training drop-down.</summary>
public enum eStatsTabCategory
{
    ATTACK_POWER,
    HEALTH,
    RESISTANCE,
    CRITICAL,
    COMBINATION,
    SPEED,
}
