/// <summary>
/// Popup that only wires the intent's OK and cancel handlers.
/// </summary>
public class UIAgreePopup : UIPopupActivity
{
	public override void OnClose()
	{
	}

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		SetOnCancel(it);
	}
}
