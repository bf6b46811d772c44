/*
 * Shop mode whose back press opens the exit popup unless the scene manager can go back or the
 * popup is already shown.
 */
using Champion;
using UnityEngine;

public class NewShopMode : GameMode
{
	public NewShopMode(GameType _id) : base(_id)
	{
	}

	public override bool Back()
	{
		if (GameManager.instance.sceneManager.canBack == true)
		{
			return false;
		}

		string id = "ExitPopup";
		if (UIPopupManager.instance.IsShowPopup(id) == true)
		{
			return false;
		}

		UIPopupUtil.ShowPopup("ExitPopup");
		return true;
	}
}
