namespace Champion.AI
{
    /// <summary>Fight events sent to the AI's components (AiPenaltyHandler.SendEvent).</summary>
    public enum AiEventType
    {
        HIT,
        DAMAGE,
    }
}
