/// <summary>A queued popup: shown when the task starts; the task lasts until the popup is closed.</summary>
public class PopupTask : SerialTask
{
	readonly PopupInfo popupInfo;
	bool shown;

	public PopupTask(SerailTaskTrigger trigger, SerialTaskPriority priority, PopupInfo popupInfo) : base(trigger, priority)
	{
		this.popupInfo = popupInfo;
	}

	public override void OnBegin()
	{
		base.OnBegin();
		MonoSingleton<UIPopupManager>.instance.ShowPopup(popupInfo);
	}

	public override bool OnRun()
	{
		UIPopupManager popups = MonoSingleton<UIPopupManager>.instance;
		bool open = popups.IsShowPopup(popupInfo.name);
		shown |= open;
		// Still loading (async) or still open.
		return open || (!shown && popups.showing);
	}
}
