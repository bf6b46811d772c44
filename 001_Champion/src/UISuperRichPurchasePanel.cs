/*
 * Share screen shown after a super-rich purchase. It takes the bought item id from the intent,
 * shares a screenshot to Facebook and requests the share reward. The share callback and a timeout
 * coroutine both lead to OnShareFinish, and a guard flag lets only the first of them send the
 * reward request. While a request is outstanding, the panel registers itself with the
 * wait-response tracker. On exit it logs whether sharing was tried, releases the wait and clears
 * the screenshot.
 */
using TelteRex.Core;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Champion;
using Evdebex.GameAuth;
using Champion.SocialPlatforms;
using Evdebex.GameCustomData;
using TelteRex;
using Evdebex.Xml;
using Evdebex.StringTable;
using TelteRex.Util;
using TelteRex.LitJson;


public class UISuperRichPurchasePanel : UIPanelActivity, Champion.IResponse
{
	[SerializeField]
	private UILabelHelper _rewardValue;

	[SerializeField]
	private GameObject _btnShare;

	private bool showButton
	{
		get { return _btnShare != null && _btnShare.activeSelf; }
		set { if (_btnShare != null) _btnShare.SetActive(value); }
	}

	private int itemId;
	private bool published, tried;
	private bool rewardRequested;

	/// <summary>
	/// Does nothing when the wait-response tracker is not available.
	/// </summary>
	private void SetWait(bool wait)
	{
		if (UIWaitResponse.available)
		{
			if (wait)
				UIWaitResponse.instance.Add(this);
			else UIWaitResponse.instance.Remove(this);
		}
	}

	/// <summary>
	/// Resets the share state for every visit. The guard flag is reset only here, so OnShareFinish
	/// sends at most one reward request per visit.
	/// </summary>
	public override void OnEnter()
	{
		showButton = true;

		published = false;
		tried = false;

		rewardRequested = false;
			                                            
		if (_rewardValue != null)
			_rewardValue.DoRefresh(Constants.instance.REWARD_FACEBOOK_SHARE_SUPERRICH);

		Intent intent = GameManager.instance.GetContext();

		if(intent != null && intent.Contains("SUPERRICH_ID")) {
			itemId = intent.GetValue<int>("SUPERRICH_ID");
		}
	}

	public override void OnExit()
	{
		// Tried means the share button was pressed, not that the share succeeded.
		if (tried)
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_DONE, "swank");
		}
		else
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_SKIP, "swank");
		}

		SetWait(false);

		ScreenShotManager.instance.ResetScreenshot();

		base.OnExit();
	}

	public void OnBackButton()
	{
		GameManager.instance.OnBackButton();
	}

	public void OnShareButton()
	{
		tried = true;

		if (published)
		{
			this.RequestReward();
			return;
		}

		// The screenshot is taken and saved before sharing.
		ScreenShotManager.instance.Shot(ScreenShotManager.ScrennShotEventType.SuperRich);
		ScreenShotManager.instance.SavetoFileSelf();

		SetWait(true);

		// The timeout ensures the reward request still goes out when the share callback never
		// arrives.
		StartCoroutine(this.CheckTimeout());

		var customSocial = CustomSocial.Get(PlatformType.Facebook);
		string title = StringTable.Instance.GetItem("Facebook_Share_SuperRich_Title");
		string text = StringTable.Instance.Format("Facebook_Share_SuperRich_Desc");
		string description = GameCustomTable.Instance.GetStringValue("SHARE_URL_SWANK");
		string caption = "og.likes";
		string hashtag = "#boxingstar";

		customSocial.Share(title, text, caption, MaldivesResources.facebookImgPath, description, hashtag, string.Empty,
			(success, postId) =>
			{
				this.OnShareFinish();
			});
	}

	IEnumerator CheckTimeout()
	{
		yield return YieldInstructionCache.WaitForSeconds(Champion.SocialPlatforms.Facebook.ShareTimeOutSeconds);
		OnShareFinish();
	}

	/// <summary>
	/// Runs for whichever comes first, the share callback or the timeout. Stopping coroutines
	/// cancels a pending timeout after the callback wins.
	/// </summary>
	void OnShareFinish()
	{
		if (rewardRequested) {
			return;
		}
		rewardRequested = true;

		SetWait(false);

		this.RequestReward();

		base.StopAllCoroutines();
	}

	private void RequestReward()
	{
		SetWait(true);

		JsonData req = new JsonData();
		req ["SUPERRICH_ID"] = itemId;

		TelteRexController.Instance.SendPacket("SuperRich/RequestSuperrichReward", req,
			(req_result, data, ack) =>
			{
				SetWait(false);

				// Mail is invalidated whatever the result, before success is checked.
				MaldivesMailPost.Instance.Invalidate();

				if (req_result.isSuccess)
				{
					PCDataManager.instance.RefreshProfile(ack);
					// Hiding the share button after the reward keeps the user from claiming it
					// again.
					this.showButton = false;
				}
				else
					UIPopupShortcut.CreateServerRequestFailed(req_result, () =>
					{
					}, 0);
			});
	}
}
