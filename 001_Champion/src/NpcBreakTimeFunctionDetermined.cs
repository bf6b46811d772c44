using Evdebex.AI;

/// <summary>
/// The computer's break-time choice (health, rage or straight on) drawn with the weights of a BreakTimeData:
/// the one set for the match, else the one its AI names (AiData.breakTimeId).
/// </summary>
public class NpcBreakTimeFunctionDetermined
{
    public static readonly NpcBreakTimeFunctionDetermined instance = new NpcBreakTimeFunctionDetermined();

    private readonly BreakTimeSelection selection = new BreakTimeSelection();
    private BreakTimeData data;

    /// <summary>The weights for this match; null goes back to the AI's own.</summary>
    public void Set(BreakTimeData newData)
    {
        data = newData;
    }

    public BreakTimeSelectionEnum Select(Character npc)
    {
        BreakTimeData d = data;
        if (d == null && AiManager.available)
        {
            AiAgent agent = AiManager.instance.FindAgent(npc);
            if (agent != null && agent.data != null) d = AiTable.GetBreakTimeData(agent.data.breakTimeId);
        }
        selection.Set(d);
        return selection.Random();
    }
}
