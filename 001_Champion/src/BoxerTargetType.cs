/// <summary>Which boxer(s) an action is for, as bit flags (GameMode.ResetWaitMotion).</summary>
[System.Flags]
public enum BoxerTargetType
{
    PC = 1,
    NPC = 2,
    All = PC | NPC,
}
