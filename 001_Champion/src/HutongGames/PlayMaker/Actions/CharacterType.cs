namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Which boxer a fight action looks at.</summary>
    public enum CharacterType
    {
        Invalid,
        Player,
        Enemy,
    }
}
