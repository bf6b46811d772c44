/// <summary>
/// Force state where zero is Invalid, leaving Active and Deactive as explicit choices.
/// </summary>
public enum ForceState
{
	Invalid = 0,
	Active = 1,
	Deactive = 2,
}
