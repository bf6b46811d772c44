/// <summary>
/// Buttons of the common popup: OK alone, OK and cancel, or yes and no (named by the caller).
/// </summary>
public enum CommonPopupType
{
	OK = 0,
	OK_CANCEL,
	YES_NO,
}
