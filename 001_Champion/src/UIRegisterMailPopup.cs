/*
 * Popup that takes an email address, checks its format locally and registers it with the mailing
 * service. The caller's ON_CLOSE action is read in OnCreate and runs when the popup closes, which
 * lets the option row refresh.
 */
using UnityEngine;
using System;
using TelteRex;
using Evdebex;
using Evdebex.Xml;
using Champion.UI;

public class UIRegisterMailPopup : UIPopupActivity
{
	[SerializeField]
	private UIInput input;
	
	private Action onClose;
	
	public override void OnClose()
	{
		if (onClose != null)
		{
			onClose();
		}
	}

	public override void OnCreate(Intent it)
	{
		if (it.Contains("ON_CLOSE"))
		{
			onClose = it["ON_CLOSE"] as Action;
		}
	}

	public override void OnOK()
	{
		// Validation
		if (!MailingService.IsValidAddress(input.value))
		{
			var toast = Toast.Create(Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Error_Addresstype_Desc"));
			toast.Show();
			return;
		}
		
		MailingService.Register(input.value, result =>
			{
				if (result.isSuccess)
				{
					// On success, the base OK handling runs before the confirmation popup is
					// shown.
					base.OnOK();

					var title = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Emailconfirm_Title");
					var desc = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Emailconfirm_Desc");
					UIPopupUtil.ShowCommonPopup(title, desc);
				}
				else if (result.returnValue == -100007)
				{
					// This return code is paired with the address-type error strings; base.OnOK is
					// skipped on this path only, among the handled codes.
					var title = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Error_Addresstype_Title");
					var desc = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Error_Addresstype_Desc");

					UIPopupUtil.ShowCommonPopup(title, desc);
				}
				else if (result.returnValue == -100008)
				{
					base.OnOK();

					// The request-limit code also runs the base OK handling before reporting the
					// limit.
					var title = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Error_Requestlimit_Title");
					var desc = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Error_Requestlimit_Desc");

					UIPopupUtil.ShowCommonPopup(title, desc);
				}
				else
				{
					// Any other code goes to the shared error display.
					UIPopupShortcut.ShowErrorCode(TelteRex.MaldivesResult.ErrorTag.CLIENT, result.returnValue);
				}
			});
	}
}
