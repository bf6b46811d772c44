namespace Evdebex.Coach
{
	/// <summary>
	/// A coach's task state, sent as a number (CoachStatus.TaskState). The value names come with
	/// the client code that uses them.
	/// </summary>
	public enum eTaskType
	{
		NONE,
		FREE,
		WORKING,
		WORKDONE,
		RESERVE,
		LEVEL,
		STAT,
		ALL_FINISHED,
		LABOR,
		eTraining,
		// other names the client uses for the same three states
		Standby = FREE,
		IDLE = FREE,
		EXECUTE = WORKING,
		Done = WORKDONE,
	}
}
