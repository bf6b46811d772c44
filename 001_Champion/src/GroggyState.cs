/// <summary>
/// Groggy levels from Normal to Dangerous, with Invalid as the zero default.
/// </summary>
public enum GroggyState
{
	Invalid = 0,
	Normal = 1,
	Warning = 2,
	Dangerous = 3,	
}
