/*
 * Email subscription row of the notification options. Refresh hides the whole row when the mailing
 * service is off, shows whether the player is registered, and shows a bonus badge until the reward
 * has been received. Subscribing fetches the status first and opens the registration popup only if
 * the player is still unregistered; unsubscribing asks for confirmation first.
 */
using UnityEngine;
using System;
using TelteRex;
using Evdebex;
using Evdebex.Xml;

public class UIReceiveEmail : MonoBehaviour
{
	[SerializeField]
	private UIToggle toggleRegistered;

	[SerializeField]
	private GameObject bonusBadge;

	public void Refresh()
	{
		gameObject.SetActive(MailingService.isEnabled);
		toggleRegistered.value = MailingService.isRegistered;
		bonusBadge.SetActive(!MailingService.receivedReward);
	}

	public void OnSubscribeButtonClick()
	{
		MailingService.GetStatus(result =>
			{
				if (!MailingService.isRegistered)
				{
					Intent it = new Intent();
					// The popup calls this back through the ON_CLOSE key, so the row refreshes
					// once registration ends.
					it.AddIntentData("ON_CLOSE", new Action(OnRegisterPopupClose));
					UIPopupUtil.ShowPopup("RegisterMailPopup", it);
				}
				else
				{
					Refresh();
				}
			});
	}

	public void OnRegisterPopupClose()
	{
		Refresh();
	}

	public void OnUnsubscribeButtonClick()
	{
		var title = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Unsubscribe_Title");
		var desc = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_Unsubscribe_Desc");
		UIPopupUtil.ShowCommonPopup(title, desc, CommonPopupType.OK_CANCEL, Unsubscribe, null);
	}

	public void Unsubscribe()
	{
		MailingService.Unregister(result =>
			{
				if (result.isSuccess)
				{
					var title = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_UnsubscribeCompleted_Title");
					var desc = Evdebex.StringTable.StringTable.Instance.GetItem("OptionPopup_Emailcollect_UnsubscribeCompleted_Desc");
					// Both buttons of the result popup refresh the row.
					UIPopupUtil.ShowCommonPopup(title, desc, CommonPopupType.OK_CANCEL, Refresh, Refresh);
				}
				else
				{
					UIPopupShortcut.ShowErrorCode(TelteRex.MaldivesResult.ErrorTag.CLIENT, result.returnValue);
				}
			});
	}
}
