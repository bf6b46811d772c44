/*
 * Options popup with three tabs (0 game, 1 notification, 2 support); it opens on the game tab and
 * plays an ON tween.
 */
using DG.Tweening;
using UnityEngine;

public class UIBoxingStarOptionPopup : UIPopupActivity
{
	[SerializeField]
	private UITabPanelActivity tabPanelActivity;

	[Header("[Tweening]")]
	[SerializeField]
	private GameObject tweenTarget;

	public override void OnCreate(Intent it)
	{
		DOTween.Restart(tweenTarget, "ON", true);
		OnGameTab();
	}

	/// <summary>
	/// Plays the OFF tween, asks PCDataManager to send its pending changes, and tells the current
	/// panel to refresh its buttons.
	/// </summary>
	public override void OnClose()
	{
		DOTween.Restart(tweenTarget, "OFF", true);
		MonoSingleton<PCDataManager>.instance.RequestUpdateChanges();
		MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshButtons");
	}

	public void OnGameTab()
	{
		if (tabPanelActivity != null)
		{
			tabPanelActivity.SetTab(0, null);
		}
	}

	public void OnNotificationTab()
	{
		if (tabPanelActivity != null)
		{
			tabPanelActivity.SetTab(1, null);
		}
	}

	public void OnSupportTab()
	{
		if (tabPanelActivity != null)
		{
			tabPanelActivity.SetTab(2, null);
		}
	}
}
