/*
 * Delegate types and interfaces for panel enter and exit and for popup open and close events; the
 * popup close event carries no argument.
 */
namespace Champion.UI
{
	public delegate void PanelEvent(UIPanelActivity panel);
	public delegate void PopupEvent(UIPopupActivity popup);
	public delegate void PopupVoidEvent();

	public interface IPanelController
	{
		event PanelEvent onExit;
		event PanelEvent onEnter;
	}

	public interface IPopupController
	{
		event PopupEvent onOpen;
		event PopupVoidEvent onClose;
	}
}
