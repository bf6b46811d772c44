/// <summary>The break-time choice between rounds: recover health, raise the rage gauge, or nothing.</summary>
public enum BreakTimeSelectionEnum
{
    None,
    KoHealthRecovery,
    RageGauseRise,
}
