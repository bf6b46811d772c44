namespace Evdebex.Coach
{
	/// <summary>
	/// A coach's task state, sent as a number (CoachStatus.TaskState). The value names come with
	/// the client code that uses them.
	/// </summary>
	public enum eTaskType
	{
	}
}
