/// <summary>
/// Mega punch production step kinds, numbered implicitly from Sequence at zero.
/// </summary>
public enum MegaPunchProductionType
{
	Sequence,
	Action,
	Damage,
	Message,
    RandomAction,
	RestoreBackground,
	Effect,
    DestroyEffect,
	SkippableSequence,
}
