/*
 * Opens the friend popup on tab 2 when friend point mail is waiting, otherwise on the default tab,
 * and switches between three tabs by fixed index. Backup saves the tab and the selected row under
 * SELECT_INDEX, the key the friend list panel reads from its Parcel.
 */
using TelteRex;
using UnityEngine;

public class UIFriendListPopup : UITabPopupActivity
{
	public override void OnCreate(Intent it)
	{
		int tab_ = DefaultTab;
		if (MaldivesMailPost.Available)
		{
			tab_ = ((MaldivesMailPost.Instance.FriendPointMailCount > 0) ? 2 : tab_);
		}
		SetTab(tab_, it);
	}

	private void OnShowFriendList()
	{
		SetTab(0, null);
	}

	private void OnShowEvent()
	{
		SetTab(1, null);
	}

	private void OnShowGiftPoint()
	{
		SetTab(2, new Intent());
	}

	private void RefreshUI()
	{
		if (_tabs == null)
		{
			return;
		}
		foreach (TabMenu tab in _tabs)
		{
			// DontRequireReceiver lets tabs without a RefreshUI method be skipped without an
			// error.
			tab.TabPanel.SendMessage("RefreshUI", SendMessageOptions.DontRequireReceiver);
		}
	}

	public override Intent Backup()
	{
		Intent intent = base.Backup();
		intent["TAB"] = curTabIdx;
		if (currentTab != null)
			intent["SELECT_INDEX"] = currentTab.TabPanel.SelectItemIndex;
		return intent;
	}
}
