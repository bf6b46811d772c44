using System;

/// <summary>A queued action: runs when the task starts, which ends the task.</summary>
public class InstantTask : SerialTask
{
	readonly Action action;

	public InstantTask(SerailTaskTrigger trigger, SerialTaskPriority priority, Action action) : base(trigger, priority)
	{
		this.action = action;
	}

	public override void OnBegin()
	{
		base.OnBegin();
		if (action != null)
			action();
	}
}
