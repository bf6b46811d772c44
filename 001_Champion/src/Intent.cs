/// <summary>
/// Most callers name TelteRex.Core.Intent without importing its namespace; this global name is
/// the same class for them (nothing added).
/// </summary>
public class Intent : TelteRex.Core.Intent
{
}
