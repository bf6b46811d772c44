/*
 * Exit confirmation popup. Its exit button quits the game, and cancel uses the intent's handler.
 */
using UnityEngine;

public class UIExitPopup : UIPopupActivity
{
	public override void OnCreate(Intent it)
	{
		SetOnCancel(it);
	}

	public override void OnClose()
	{
	}

	public void OnExitClick()
	{
		GameManager.Quit();
	}
}
