/// <summary>
/// The break between rounds: each boxer may recover health (KoHealthRecovery) or raise the rage gauge
/// (RageGauseRise). Start clears the choices and lets the computer choose (a free boost of its staff first,
/// else its AI's weights); once the player has chosen, both choices take effect.
/// </summary>
public class BreakTimeSystem
{
    public BreakTimeSelectionEnum pcSelectedIndex = BreakTimeSelectionEnum.None;
    public BreakTimeSelectionEnum npcSelectedIndex = BreakTimeSelectionEnum.None;

    public void Start()
    {
        pcSelectedIndex = BreakTimeSelectionEnum.None;
        npcSelectedIndex = MonoSingleton<StaffManager>.available ? MonoSingleton<StaffManager>.instance.SelectBreakTimeSelection() : BreakTimeSelectionEnum.None;
        if (npcSelectedIndex == BreakTimeSelectionEnum.None && GameManager.enemy != null)
            npcSelectedIndex = NpcBreakTimeFunctionDetermined.instance.Select(GameManager.enemy);
    }

    public void OnPlayerChose()
    {
        Apply(GameManager.player, pcSelectedIndex);
        Apply(GameManager.enemy, npcSelectedIndex);
    }

    private static void Apply(Character boxer, BreakTimeSelectionEnum selection)
    {
        if (boxer == null) return;
        if (selection == BreakTimeSelectionEnum.KoHealthRecovery) boxer.KoHealthRecovery();
        else if (selection == BreakTimeSelectionEnum.RageGauseRise) boxer.RageGauseRise();
    }
}
