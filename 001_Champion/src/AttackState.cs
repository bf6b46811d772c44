/// <summary>The phase of the attack a boxer is making: wind-up, hit window, recovery.</summary>
public enum AttackState
{
    Invalid,
    Begin,
    Hit,
    End,
}
