/*
 * Shows a scrolling text popup whose content, title, button text, OK action and cancel button
 * visibility each come from an optional intent key; any key left out keeps the prefab's value.
 */
using UnityEngine;

using Champion.UI;

public class UIScrollPopup : UIPopupActivity {

	[SerializeField]
	private UILabel scrollLabel;

	[SerializeField]
	private UILabel _okBtn;

	[SerializeField]
	private UILabel _title;
	
	[SerializeField]
	private System.Action _ok;

	[SerializeField]
	private GameObject _cancelBtn;



	public override void OnClose ()
	{
	}

	public override void OnCreate (Intent it)
	{
		if (it.Contains ("CONTENT_STRING")) {
			scrollLabel.text = it ["CONTENT_STRING"] as string;
		}

		if (it.Contains ("TITLE_STRING")) {
			_title.text = it ["TITLE_STRING"] as string;
		}

		if (it.Contains ("BTN_STRING")) {
			_okBtn.text = it ["BTN_STRING"] as string;
		}

		if (it.Contains ("ON_OK")) {
			_ok = it ["ON_OK"] as System.Action;
		}

		if (it.Contains ("ON_CANCEL")) {
			bool cancel = (bool) it["ON_CANCEL"];
			_cancelBtn.SetActive(cancel);
		}

	}

	public override void OnOK()
	{
		base .OnOK ();
		if(_ok != null)
		{
			_ok.Invoke();
			// Clearing the action after invoking it keeps a repeated OK from running it again.
			_ok=null;
		}
	}

}
