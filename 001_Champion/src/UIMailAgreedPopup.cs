/*
 * Shows one mail with an agreement toggle that gates the confirm button. It splits the mail text
 * into a title and a body and shows the reward when the mail carries one. For a reward mail, OK is
 * wired to receiving the present; for a mail whose reward type is "N", OK is wired to deleting the
 * mail.
 */
using UnityEngine;
using Evdebex.StringTable;
using Champion.UI;
using UnityEngine.SceneManagement;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Shop;
using TelteRex;
using Facebook.Unity;
using System;
using DG.Tweening;


public class UIMailAgreedPopup : UIPopupActivity {

	[SerializeField] UILabel topLabel;
	[SerializeField] UILabel bodyLabel;
	[SerializeField] GameObject rewardObj;
	[SerializeField] UITexture rewardTexture;
	[SerializeField] UILabel rewardLabel;
	[SerializeField] UICustomButton btnConfirm;
	[SerializeField] UISprite sprite_ToggleOn;
	[SerializeField] UISprite sprite_ToggleOff;
	[SerializeField] UITable table;

	/// <summary>
	/// The agreement state is stored as the confirm button's enabled flag, and setting it also
	/// swaps the on and off sprites.
	/// </summary>
	bool Toggled{
		get{
			return btnConfirm.isEnabled;
		}
		set{
			ChangeStateAgree (value);
			btnConfirm.isEnabled = value;
		}
	}

	public override void OnCreate(Intent it)
	{
		Toggled = false;
		if (it.Contains ("uiItem")) {
			UIMailListItem item = (UIMailListItem)it["uiItem"];

			if (item.Mail.RewardItemType != "N") {
				it.AddIntentData<UIPopupActivity.OnClickAction> ("ON_OK",item.OnReceivePresent);
			} else {
				it.AddIntentData<UIPopupActivity.OnClickAction> ("ON_OK",item.OnDeleteClick);
			}


			string mailTopContent = null;
			string mailBodyContent = null;
			// Text before the first '|' becomes the title and the next part becomes the body.
			// Without a '|', the whole text is the body and the title is null. Any parts after the
			// second are dropped.
			string[] titleSplit = item.Mail.MailContent.Split (new [] { '|' });

			if (titleSplit.Length < 2) {
				mailBodyContent = item.Mail.MailContent;
			} else {
				mailTopContent = titleSplit [0];
				mailBodyContent = titleSplit [1];
			}

			topLabel.text = mailTopContent;
			bodyLabel.text = mailBodyContent;
			if (item.Mail.RewardItemType != "N") {
				rewardObj.SetActive (true);
				rewardLabel.text = item.RewardLabel.Text;
				rewardTexture.mainTexture = item.RewardTexture.mainTexture;
			} else {
				rewardObj.SetActive (false);
			}
			table.Reposition ();
		} else {

		}
		// ON_OK is added to the intent before SetOnOK receives it.
		SetOnOK (it);
	}

	public void Togle()
	{
		Toggled = !Toggled;
	}

	void ChangeStateAgree(bool isOn)
	{
		sprite_ToggleOn.enabled = isOn;
		sprite_ToggleOff.enabled = !isOn;
	}

	public override void OnClose(){}

}
