/*
 * Support tab of the options. It shows the player's account ID and lets it be copied, and it opens
 * the terms, the customer-support web view, the coupon entry popup and a community link. On every
 * entry the coupon popup is closed, and the community buttons are shown or hidden depending on
 * whether a string-table entry is non-empty. In review builds a set of objects is hidden and the
 * table is laid out again.
 */
using System.IO;
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using Evdebex;
using Champion.UI;

public class UIBoxingStarSupportTab : UITabActivity
{
	[SerializeField]
	private UILabel accountIdText;
	[SerializeField]
	private UnityEngine.GameObject couponPopupObj;
	[SerializeField]
	private UnityEngine.GameObject[] hidesOnReview = null;
	[SerializeField]
	private UnityEngine.GameObject[] communitysButtons = null;
	[SerializeField]
	private UITable tableHides;
	[SerializeField]
	private UnityEngine.GameObject couponButton;
	[SerializeField]
	private UIGrid buttonGrid;
	[SerializeField]
	private UIToggle isDomesticToggle;

	private bool guestLogin
	{
		get { return GameService.isGuest; }
	}
	private string loginUID
	{
		get { return PCDataManager.instance.UID; }
	}

	private void updateAccountIdLabel()
	{
		if (accountIdText != null)
		{
			// The UID is placed into a localized format string rather than shown raw.
			accountIdText.text = Evdebex.StringTable.StringTable.Instance.Format("OptionPopup_Support_AccId_Value", loginUID);
		}
	}

	public override void OnEnterPanel()
	{
		updateAccountIdLabel();

		couponPopupObj.SetActive(false);
		couponButton.SetActive(true);

		SetActiveCommunityButtons(true);
		// Asks the grid to lay out again, since community buttons may have been hidden.
		buttonGrid.repositionNow = true;

		if (NorveVan.NorveVanHelper.IsReveiwVersion)
		{
			if (hidesOnReview != null)
			{
				foreach (var g in hidesOnReview)
				{
					if (g != null)
						g.SetActive(false);
				}
			}

			if (tableHides != null)
			{
				// Lays the table out again after the review-only entries are hidden.
				tableHides.Reposition();
			}
		}
	}

	private void SetActiveCommunityButtons(bool show)
	{
		for (int i = 0; i < communitysButtons.Length; ++i)
		{
			GameObject comBtn = communitysButtons[i];
			// Every community button gets the same result, decided by the COMMUNITY_BTN03_CLICK
			// entry rather than by the URL entry the click handlers open.
			comBtn.SetActive(CheckCommunityButtons(show));
		}
	}

	private bool CheckCommunityButtons(bool show)
	{
		if (!show) return false;

		string url = Evdebex.StringTable.StringTable.Instance.GetItem("COMMUNITY_BTN03_CLICK");
		if (string.IsNullOrEmpty(url))
			return false;

		return true;
	}

	public void OnClickCommunityButton()
	{
		// 커뮤니티 이벤트 버튼
		string url = Evdebex.StringTable.StringTable.Instance.GetItem("COMMUNITY_BTN03_CLICK_URL");
		OnCommunityOpen(url);
	}

	private void OnCommunityOpen(string url)
	{
		Application.OpenURL(url);
	}

	public void OnCopy()
	{
		ClipboardBinding.SetMessage(loginUID);
	}

	public void OnTerms()
	{
		UIPopupUtil.ShowPopup("UITermsPopup");
	}

	public void OnSupport()
	{
		// 고객센터
		var url = NorveVan.NorveVanClient.GetCsUrl(loginUID, PCDataManager.instance.userName);
		// The support URL is built from the UID and the user name and opened in an in-game web
		// view.
		UIPopupUtil.ShowWebviewPopup(url);
	}

	public void OnCoupon()
	{
		couponPopupObj.SetActive(true);
	}

	public void OnCloseCoupon()
	{
		couponPopupObj.SetActive(false);
	}

	public void OnCommunity()
	{
		// 커뮤니티 이벤트 버튼
		string url = Evdebex.StringTable.StringTable.Instance.GetItem("COMMUNITY_BTN03_CLICK_URL");
		// An empty URL or the value Test shows a toast with that same string instead of opening a
		// browser.
		if (string.IsNullOrEmpty(url) || url == "Test")
		{
			Champion.UI.Toast t = Champion.UI.Toast.Create(Evdebex.StringTable.StringTable.Instance.GetItem("COMMUNITY_BTN03_CLICK_URL"));
			t.Show();
			return;
		}
		Application.OpenURL(url);
	}

	public void OnCredit()
	{
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}
}
