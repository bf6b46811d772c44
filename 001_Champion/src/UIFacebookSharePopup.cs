/*
 * Shows a screenshot share popup whose share button posts to Facebook and then asks the server for
 * an arcade reward for the stored NPC. A share finishes through either the platform callback or a
 * timeout coroutine, whichever comes first, and both lead to a single reward request. Later
 * presses skip sharing and only repeat the reward request. The wait indicator is added and removed
 * around each network step, and closing logs whether a share was tried.
 */
using System;
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;
using Champion;
using Champion.UI;
using Champion.SocialPlatforms;
using TelteRex;
using TelteRex.LitJson;
using Evdebex.Xml;

public class UIFacebookSharePopup : UIPopupActivity, IResponse
{
	[SerializeField] private UILabelHelper	_rewardValue;
	[SerializeField] private UITexture _scrshotBack;
	[SerializeField] private GameObject _btnShare;

	private int npcId;

	private OnClickAction _onNextCallback;
	private bool published;
	private bool tried;
	private bool rewardRequested;

	private bool showButton
	{
		get
		{
			return _btnShare != null ? _btnShare.activeSelf : false;
		}
		set
		{
			if (_btnShare != null)
			{
				_btnShare.SetActive(value);
			}
		}
	}

	public override void OnCreate(Intent it)
	{
		_scrshotBack.mainTexture = MonoSingleton<ScreenShotManager>.instance.GetShotImg();
		_scrshotBack.MakePixelPerfect();

		if (it.Contains("ON_NEXT"))
		{
			// The callback runs on both OK and cancel, since OnCancel routes to OnOK.
			_onNextCallback = it["ON_NEXT"] as OnClickAction;
		}
		if (it.Contains ("NPC_ID")) {
			npcId = it.GetValue<int> ("NPC_ID");
		}

		_rewardValue.DoRefresh(MonoSingleton<Constants>.instance.REWARD_FACEBOOK_SHARE_CAMPAIGNBOSS);
		showButton = true;

		// Resetting the flags here makes every creation start from the unshared, unclaimed state.
		published = false;
		tried = false;
		rewardRequested = false;
	}

	public override void OnOK()
	{
		if (_onNextCallback != null)
		{
			_onNextCallback();
		}
		base.OnOK ();
	}

	public override void OnCancel()
	{
		OnOK();
	}

	public override void OnClose()
	{
		if (tried)
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_DONE, "story");
		}
		else
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_SKIP, "story");
		}

		SetWait(false);
		MonoSingleton<ScreenShotManager>.instance.ResetScreenshot();
	}

	public void OnShare()
	{
		tried = true;

		// Once the first share has finished, a later press only retries the reward request, for
		// example after a failed one.
		if (published)
		{
			RequestReward();
			return;
		}

		SetWait(true);
		StartCoroutine(CheckTimeout());

		ISocialPlatform socialPlatform = CustomSocial.Get(Evdebex.GameAuth.PlatformType.Facebook);
		MonoSingleton<ScreenShotManager>.instance.SavetoFileSelf();			
		var textTitle = BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Facebook_Share_CampaignBoss_Title");
		var textDesc = BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Facebook_Share_CampaignBoss_Desc");
		var url = "games.celebrate";
		var share_url = BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetStringValue("SHARE_URL_STORYMODE");
		var hashTag = "#boxingstar";

		// The success flag and post id are ignored, so a failed share still leads to the reward
		// request.
		socialPlatform.Share(textTitle, textDesc, url, MaldivesResources.facebookImgPath, share_url, hashTag, string.Empty, (bool success, string postId) =>
		{
			OnShareFinish();
		});
	}

	IEnumerator CheckTimeout()
	{
		yield return YieldInstructionCache.WaitForSeconds(Champion.SocialPlatforms.Facebook.ShareTimeOutSeconds);

		OnShareFinish();
	}

	void OnShareFinish()
	{
		// Guards against both the timeout and the share callback firing: only the first one
		// requests the reward, and StopAllCoroutines then cancels a pending timeout.
		if (rewardRequested)
		{
			return;
		}
		rewardRequested = true;
		published = true;

		SetWait(false);
		RequestReward();

		StopAllCoroutines();
	}

	void RequestReward()
	{
		SetWait(true);

		JsonData data = new JsonData();
		data["NPC_ID"] = npcId;
		TelteRexController.Instance.SendPacket("ArcadeMatch/RequestArcadeReward", data, delegate(MaldivesResult req_result, JsonData req, JsonData ack) {
			SetWait(false);

			MaldivesMailPost.Instance.Invalidate();

			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("USER_DATA"))
				{
					MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
				}

				// Hiding the button after a granted reward stops further presses; on failure it
				// stays visible for a retry.
				showButton = false;
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(req_result, delegate ()
					{
					});
			}
		});
	}

	void SetWait(bool wait)
	{
		// Adds or removes this popup as a waiting owner only when the wait indicator is available;
		// otherwise the call is ignored.
		if (UIWaitResponse.available)
		{
			if (wait)
			{
				UIWaitResponse.instance.Add(this, false);
			}
			else
			{
				UIWaitResponse.instance.Remove(this);
			}
		}
	}
}
