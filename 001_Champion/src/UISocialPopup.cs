/*
 * A tabbed popup that hosts the social panels, with the OnShow handlers opening tabs 0 to 4. It
 * chooses the opening tab and keeps two new-marks in step with the pending friend-point mail count
 * and the Relation friend count. The handlers for tabs 1 and 4 pass the popup itself under
 * "PARENT", so those panels can call OnUpdateMark. Backup saves the current tab and selection into
 * the intent, and OnCreate reads the tab back.
 */
using Evdebex;
using TelteRex;
using UnityEngine;

public class UISocialPopup : UITabPopupActivity
{
	[SerializeField]
	private GameObject _newmarkPoint;
	[SerializeField]
	private GameObject _newmarkRelation;

    // ------------------------------------------------------------------------
    public override void OnCreate(Intent it)
    {
        InitSocial();

        // Tab choice order: start from DefaultTab, switch to tab 4 when friend-point mail is
        // pending, and let an explicit "TAB" override both. For example, 3 mails with no TAB opens
        // tab 4, while TAB = 2 opens tab 2.
        int defaultIndex = DefaultTab;
        // The mail count is read here only when the mail service is available.
        if (MaldivesBase<MaldivesMailPost>.Available)
        {
            defaultIndex = MaldivesBase<MaldivesMailPost>.Instance.FriendPointMailCount > 0 ? 4 : defaultIndex;
        }

        if (it.Contains("TAB"))
        {
            defaultIndex = (int)it["TAB"];
        }

        SetTab(defaultIndex, it);
    }

	// ------------------------------------------------------------------------
	private void InitSocial()
	{
        int relationCount = MaldivesSocialFriend.Instance.GetFriendCount(eFriendType.Relation);
        // If no Relation friends are cached, the list is requested and the relation mark is set in
        // the callback; otherwise the mark is not changed here.
        if (0 == relationCount)
        {
            MaldivesBase<MaldivesSocialFriend>.Instance.RequestFriendAvailableMemberList(() =>
            {
                _newmarkRelation.SetActive(MaldivesBase<MaldivesSocialFriend>.Instance.GetFriendCount(eFriendType.Relation) > 0);
            });
        }
        _newmarkPoint.SetActive(MaldivesBase<MaldivesMailPost>.Instance.FriendPointMailCount > 0);
    }

	public override void OnClose()
	{
	}

	// ------------------------------------------------------------------------
	private void OnShowFriend()
	{
		SetTab(0, null);
	}

	// ------------------------------------------------------------------------
	private void OnShowRelation()
	{
		Intent it = new Intent();
		it["PARENT"] = this;
		SetTab(1, it);
	}

	// ------------------------------------------------------------------------
	private void OnShowFaceBook()
	{
		SetTab(2, null);
	}

	// ------------------------------------------------------------------------
	private void OnShowInvite()
	{
		SetTab(3, null);
	}

	// ------------------------------------------------------------------------
	private void OnShowReward()
	{
		Intent it = new Intent();
		it["PARENT"] = this;
		SetTab(4, it);
	}

	// ------------------------------------------------------------------------
	private void RefreshUI()
	{
		if (null == _tabs) { return; }

		foreach (TabMenu tab in _tabs)
		{
			// DontRequireReceiver lets panels without a RefreshUI method be skipped without an
			// error.
			tab.TabPanel.SendMessage("RefreshUI", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnUpdateMark()
	{
		int markPoint = MaldivesMailPost.Instance.FriendPointMailCount;
		_newmarkPoint.SetActive(markPoint > 0);

		int markRelation = MaldivesSocialFriend.Instance.GetFriendCount(eFriendType.Relation);
		_newmarkRelation.SetActive(markRelation > 0);
	}

    public override Intent Backup()
    {
        Intent intent = base.Backup();
        // OnCreate reads "TAB" back to restore the tab.
        intent["TAB"] = curTabIdx;
        if (currentTab != null)
            intent["SELECT_INDEX"] = currentTab.TabPanel.SelectItemIndex;
        return intent;
    }
}
