/*
 * Manages friend-point mail and spending points on the roulette. On entry it takes the owning
 * UISocialPopup from Parcel, fills the labels from the current values, and starts a coroutine.
 * That coroutine waits one fixed update and then requests the point-mail list. The result path,
 * also used by OnRefresh, stores the list, refreshes the labels and buttons, asks the parent to
 * update its marks, and rebuilds the scroll list. The roulette button is enabled while the
 * player's friend points cover the price from the constants table.
 */
using Evdebex;
using TelteRex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ConstantTableData = Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>;

public class UISocialPointPanel : UITabActivity
{
    [SerializeField]
	private UIRecyclingScrollView _scrollView;
	[SerializeField]
	private GameObject _emptyObject;
	[SerializeField]
	private UILabelHelper _pointLabel;
	[SerializeField]
	private UILabelHelper _priceLabel;
	[SerializeField]
	private UILabelHelper _tipLabel;
	[SerializeField]
	private TCImageButton _receiveButton;
	[SerializeField]
	private TCImageButton _roulletButton;

	private List<Evdebex.Mail.MailData> _pointList;
	private UISocialPopup _parent;

    // ------------------------------------------------------------------------
    public override void OnEnterPanel()
	{
        if (Parcel.Contains("PARENT"))
        {
            // The as-cast leaves _parent null for any other type, and then the mark update in
            // OnRefreshUI is skipped.
            _parent = Parcel["PARENT"] as UISocialPopup;
        }
        InitPanel();
        StartCoroutine(OnLoadPointList());
	}

    // ------------------------------------------------------------------------
    public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}

	// ------------------------------------------------------------------------
	public override void OnRefresh()
	{
        OnLoadPointResult();
    }

    // ------------------------------------------------------------------------
    private void InitPanel()
	{
		if (null != _receiveButton)
		{
			// Receiving stays disabled until the mail list has loaded.
			_receiveButton.isEnabled = false;
		}

		// The price is a double from the constants table and is compared with the integer point
		// total. For example, with a price of 100, 95 points disables the roulette and 100 enables
		// it.
		double priceAmount = ConstantTableData.Items[Evdebex.Constants.ConstantsType.fPointPrice];
		if (null != _priceLabel)
		{
			_priceLabel.DoRefresh(priceAmount);
		}

        int pointAmount = MonoSingleton<PCDataManager>.instance.FriendPoint;
		if (null != _pointLabel)
		{
			_pointLabel.DoRefresh(pointAmount);
		}

		if (null != _tipLabel)
		{
			// _pointList is null on first entry, so the tip shows 0 until the load finishes.
			int count = (null == _pointList) ? 0 : _pointList.Count;
			_tipLabel.DoRefresh(count);
		}

		if (null != _roulletButton)
		{
			_roulletButton.isEnabled = (pointAmount >= priceAmount);
		}
	}

	// ------------------------------------------------------------------------
	private IEnumerator OnLoadPointList()
    {
        // Waits one fixed-update step before sending the request.
        yield return YieldInstructionCache.WaitForFixedUpdate;
        MaldivesSocialFriend.Instance.RequestPointFriendList(OnLoadPointResult);
    }

	private void OnLoadPointResult()
	{
		_pointList = MaldivesSocialFriend.Instance.GetPointList();

		OnRefreshUI();
		OnRefreshList();
	}

	private void OnRefreshUI()
	{
		bool isEmpty = null == _pointList || 0 == _pointList.Count;
		if (null != _emptyObject)
		{
			_emptyObject.SetActive(isEmpty);
		}
		if (null != _receiveButton)
		{
			// Receiving is enabled only when at least one mail is listed.
			_receiveButton.isEnabled = !isEmpty;
		}
		if (null != _tipLabel)
		{
			_tipLabel.DoRefresh((null == _pointList) ? 0 : _pointList.Count);
		}

		int pointAmount = MonoSingleton<PCDataManager>.instance.FriendPoint;
		if (null != _pointLabel)
		{
			_pointLabel.DoRefresh(pointAmount);
		}

        double priceAmount = ConstantTableData.Items[Evdebex.Constants.ConstantsType.fPointPrice];
		if (null != _roulletButton)
		{
			_roulletButton.isEnabled = (pointAmount >= priceAmount);
		}

		if (null != _parent)
		{
			// Lets the owning popup refresh its new marks from the updated mail count.
			_parent.OnUpdateMark();
		}
    }

	private void OnRefreshList()
    {
		if (null == _scrollView) { return; }

		// Reads Count directly, so it relies on GetPointList returning a list.
		_scrollView.Initialization(_pointList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));
        _scrollView.RestrictWithinBounds(true);
    }

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIFriendPointMailListItem comp = item.target.GetComponent<UIFriendPointMailListItem>();
		if (null == comp) { return; }

		// Each row gets the mail at its index; the scroll view was sized to the list.
		comp.CreateMailItem(_pointList[index], _scrollView);
    }

    // ------------------------------------------------------------------------
    public void OnReceiveClick()
	{
		// The click is ignored when there are no mails or the button is already disabled.
		if (null == _pointList || 0 == _pointList.Count) { return; }
		if (!_receiveButton.isEnabled) { return; }

		_receiveButton.isEnabled = false;
	}

    // ------------------------------------------------------------------------
    public void OnFriendGacha()
    {
        // After the purchase, OnRefreshUI is passed as the callback so the point label and the
        // roulette button reflect the new balance.
        UIPopupShortcut.OnBuyFriendGacha(OnRefreshUI);
    }
}
