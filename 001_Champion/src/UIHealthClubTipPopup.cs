/*
 * A popup activity whose create and close hooks do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class UIHealthClubTipPopup : UIPopupActivity
{
	public override void OnCreate(Intent it)
	{
	}

	public override void OnClose()
	{
	}
}
