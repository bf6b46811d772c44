/// <summary>
/// One job in SerialTaskManager's queue: it starts (OnBegin) once its trigger has fired and no
/// task of its turn is running, then OnRun is called each frame; true means it still holds the
/// queue, false that it is over.
/// </summary>
public class SerialTask
{
	public readonly SerailTaskTrigger trigger;
	public readonly SerialTaskPriority priority;

	public SerialTask(SerailTaskTrigger trigger, SerialTaskPriority priority)
	{
		this.trigger = trigger;
		this.priority = priority;
	}

	public virtual void OnBegin()
	{
	}

	public virtual bool OnRun()
	{
		return false;
	}
}
