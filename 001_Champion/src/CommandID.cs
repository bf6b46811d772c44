/// <summary>
/// A boxer's command. Idle through Move bound the attacks (StaminaSystem), Jab_L..Uppercut_R are
/// contiguous (Character.CheckIgnoreCommand). "Jab", "Hook", "Uppercut" and "Evade" are not values, so
/// key input takes the side from the axis (InputManager). The names are the animation and attack names
/// (Character plays cmd.ToString() and reads its "_L"/"_R" side), so each value has exactly one name.
/// </summary>
public enum CommandID
{
    Invalid = -1,
    None,
    Idle,
    Jab_L,
    Jab_R,
    Hook_L,
    Hook_R,
    Uppercut_L,
    Uppercut_R,
    CustomAttack,
    MegaPunch,
    Move,
    Evade_L,
    Evade_R,
    Block,
    BlockRelease,
    Clinch,
    SkillActive,
}
