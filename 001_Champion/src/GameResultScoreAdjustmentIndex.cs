/// <summary>Index into Constants.gameResultScoreAdjustmentHandler (its four entries, handler 1 to 4).</summary>
public enum GameResultScoreAdjustmentIndex
{
    PlayerWinByKnockDown,
    PlayerWinByTechnicalKnockout,
    PlayerLoseRoundByTimeout,
    PlayerLoseMatchByTimeout,
}
