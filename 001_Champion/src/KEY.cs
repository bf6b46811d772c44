/// <summary>Keys of the on/off switches the server sends with the game data (each key is its own name).</summary>
public static class KEY
{
    public const string GYM_ON = "GYM_ON";
    public const string KOUT_ON = "KOUT_ON";
    public const string TOURNAMENT_ON = "TOURNAMENT_ON";
}
