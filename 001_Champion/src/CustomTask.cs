using System;

/// <summary>
/// A queued job run by the caller's actions: onBegin when the task starts, onUpdate each frame
/// while it lasts, onEnd when it is over. It lasts until Finish is called.
/// </summary>
public class CustomTask : SerialTask
{
	readonly Action onBegin, onUpdate, onEnd;
	bool finished;

	public CustomTask(SerailTaskTrigger trigger, SerialTaskPriority priority, Action onBegin, Action onUpdate, Action onEnd)
		: base(trigger, priority)
	{
		this.onBegin = onBegin;
		this.onUpdate = onUpdate;
		this.onEnd = onEnd;
	}

	public void Finish()
	{
		finished = true;
	}

	public override void OnBegin()
	{
		base.OnBegin();
		if (onBegin != null)
			onBegin();
	}

	public override bool OnRun()
	{
		if (!finished)
		{
			if (onUpdate != null)
				onUpdate();
			return true;
		}
		if (onEnd != null)
			onEnd();
		return false;
	}
}
