/// <summary>
/// Phase of the clan war the player's clan is in: None without a war, then Ready until the start
/// date, Start until the end date, End after it; Invalid marks a state not read yet.
/// </summary>
public enum ClanState
{
	Invalid = -1,
	None = 0,
	Ready,
	Start,
	End,
}
