/*
 * Shows a review prompt with an optional title and contents from the intent. A good answer opens
 * the configured Android review address, and a bad answer opens a feedback address for this
 * member; either way the popup then cancels. Closing always reports to ReviewController.
 */
using System;
using TelteRex;
using UnityEngine;

public class UIReviewPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel message;

	public override void OnCreate(Intent it)
	{
		Init(it);
	}

	private void Init(Intent it)
	{
		if (it.Contains("TITLE"))
		{
			title.text = (string)it["TITLE"];
		}
		if (it.Contains("CONTENTS"))
		{
			message.text = (string)it["CONTENTS"];
		}
	}

	private void OpenUrl(string url)
	{
		Application.OpenURL(url);
		OnCancel();
	}

	public override void OnClose()
	{
		ReviewController.OnReviewDone();
	}

	public void OnGood()
	{
		string androidReviewUrl = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetAndroidReviewUrl();
		OpenUrl(androidReviewUrl);
	}

	public void OnBad()
	{
		string feedbackUrl = NorveVan.NorveVanHelper.GetFeedbackUrl(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
		OpenUrl(feedbackUrl);
	}
}
