/// <summary>
/// 적 타입.
/// player - 일반.
/// target - 대상.
/// </summary>
public enum OpponentType {
    /// <summary>
    /// Player is 0 and therefore the default. Target is implicitly 1.
    /// </summary>
    Player = 0,
    Target,
    MySelf,
}
