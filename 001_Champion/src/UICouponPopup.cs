/*
 * Lets the player enter a coupon code and send it to the server. An empty code is rejected locally
 * with a failure popup. On success, the current panel is told to refresh its revenge count, and a
 * success popup is shown whose button closes popups and opens the mail popup. A clipboard message
 * can also fill the input when the app regains focus.
 */
using System.Collections.Generic;
using TelteRex;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;
using StringTable = Evdebex.StringTable;

public class UICouponPopup : UIPopupActivity
{
	public UIInput inputCoupon;

	private bool checkClipboard;

	/// <summary>
	/// Reads and writes go through inputCoupon. Without an input assigned, reads return null and
	/// writes are ignored.
	/// </summary>
	private string couponCode
	{
		get
		{
			if (!(inputCoupon != null))
			{
				return null;
			}
			return inputCoupon.value;
		}
		set
		{
			if (inputCoupon != null)
			{
				inputCoupon.value = value;
			}
		}
	}

	public bool IsValidCoupon(string couponCode)
	{
		return couponCode.Length > 0;
	}

	public override void OnCreate(Intent it)
	{
	}

	public override void OnOK()
	{
		if (!IsValidCoupon(couponCode))
		{
			OnWrongCoupon();
			return;
		}
		MaldivesCS.Instance.SendCouponCode(couponCode, delegate(MaldivesResult result)
		{
			if (result.isSuccess)
			{
				string title = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_Coupon_Success_Title");
				string msg = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_Coupon_Success_Desc");
				MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshRevengeCount");
				UIPopupUtil.ShowCommonPopup(title, msg, true, OnResultSuccessYes);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	/// <summary>
	/// Runs from the success popup's button. It closes two popups before opening MailPopup.
	/// </summary>
	private void OnResultSuccessYes()
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
		UIPopupUtil.ShowPopup("MailPopup");
	}

	private void OnWrongCoupon()
	{
		string title = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_Coupon_Fail_Title");
		string msg = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_Coupon_Fail_Desc");
		UIPopupUtil.ShowCommonPopup(title, msg);
	}

	public override void OnClose()
	{
	}

	/// <summary>
	/// Only a non-empty clipboard message replaces the current code.
	/// </summary>
	private void OnGetClipboardMessage(string message)
	{
		if (message.Length > 0)
		{
			couponCode = message;
		}
	}

	/// <summary>
	/// The flag is set on focus loss only when no touch keyboard is visible, so bringing up the
	/// keyboard does not trigger a paste. On return the clipboard is read once and the flag is
	/// cleared.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			checkClipboard = !TouchScreenKeyboard.visible;
		}
		else
		{
			if (!checkClipboard)
			{
				return;
			}
			ClipboardBinding.GetMessage(OnGetClipboardMessage);
			checkClipboard = false;
		}
	}

	/// <summary>
	/// Clears the code on every disable, so a reopened popup starts empty.
	/// </summary>
	private void OnDisable()
	{
		couponCode = string.Empty;
	}
}
