/// <summary>What pays to finish or level up a coach's training at once; sent to the server as WORK_DONE_TYPE.</summary>
public enum eWorkDoneType
{
    SOFT_CURRENCY,
    HARD_CURRENCY,
    STAR,
}
