/// <summary>
/// When a queued task may start: SerialTaskManager calls Update each frame until the trigger
/// has fired (subclasses set _isFired, e.g. ImmediateTrigger at once, NextGameModeTrigger on a
/// mode change).
/// </summary>
public class SerailTaskTrigger
{
	protected bool _isFired;

	public bool isFired { get { return _isFired; } }

	public virtual void Update()
	{
	}
}
