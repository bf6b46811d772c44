using System.Collections.Generic;

/// <summary>
/// Runs queued tasks (popups, toasts, actions) one at a time. Each frame the triggers are
/// updated; when no task runs and no popup is open, the fired task of highest priority (then the
/// oldest) starts, and runs until its OnRun says it is over.
/// </summary>
public class SerialTaskManager : MonoSingleton<SerialTaskManager>
{
	readonly List<SerialTask> queue = new List<SerialTask>();
	SerialTask current;

	public void AddSerialTask(SerialTask task)
	{
		if (task != null)
			queue.Add(task);
	}

	void Update()
	{
		foreach (SerialTask task in queue.ToArray())
			if (task.trigger != null && !task.trigger.isFired)
				task.trigger.Update();

		if (current != null)
		{
			if (current.OnRun())
				return;
			current = null;
		}
		if (MonoSingleton<UIPopupManager>.available && MonoSingleton<UIPopupManager>.instance.Count > 0)
			return;

		SerialTask next = null;
		foreach (SerialTask task in queue)
			if ((task.trigger == null || task.trigger.isFired) && (next == null || task.priority > next.priority))
				next = task;
		if (next == null)
			return;
		queue.Remove(next);
		current = next;
		current.OnBegin();
	}

	public override void OnReset()
	{
		queue.Clear();
		current = null;
	}
}
