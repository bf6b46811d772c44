/// <summary>
/// Runs mega punches with the base handler's behavior, adding nothing of its own.
/// </summary>
public class MegaPunchControl : MegaPunchHandler
{
	public MegaPunchControl(Character boxer) : base (boxer)
	{
	}
}
