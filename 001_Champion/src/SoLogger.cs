using UnityEngine;

/// <summary>The program's log under an older name: errors go to the engine log.</summary>
public static class SoLogger
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
