/*
 * Runs the popup shown after a photo match that offers a Facebook share of the screenshot.
 * OnCreate shows the shot, the winner and loser title, and the reward block while the first-share
 * achievement is unrewarded, and resets the flags. OnShare shows a wait indicator, starts a
 * timeout and calls the platform share. The share callback and the timeout both lead to
 * OnShareFinish, which acts once and then claims or skips the achievement. OnClose logs whether
 * sharing was tried and clears the screenshot.
 */
using UnityEngine;
using System.Collections;

using Champion;
using Champion.SocialPlatforms;
using TelteRex;
using Evdebex.StringTable;
using Evdebex.GameCustomData;

public class UIPhotoMatchSharePopup : UIPopupActivity, IResponse
{
	[SerializeField]
	private UILabelHelper _rewardValue;

	[SerializeField]
	private UITexture _scrshotBack;

	[SerializeField]
	private GameObject _btnShare;

	[SerializeField]
	private UILabelHelper _title;

	[SerializeField]
	private GameObject _rewardObject;

	UIPopupActivity.OnClickAction _onNextCallback;
	private bool published = false;
	/// <summary>
	/// Set on any share press, so OnClose can log the share as done rather than skipped.
	/// </summary>
	private bool tried = false;
	/// <summary>
	/// Lets OnShareFinish act once, whether the share callback or the timeout arrives first.
	/// </summary>
	private bool rewardRequested;

	private bool showButton {
		get {
			return _btnShare != null ? _btnShare.activeSelf : false;
		}
		set {
			if (_btnShare != null) {
				_btnShare.SetActive (value);
			}
		}
	}

	public override void OnCreate (Intent it)
	{
		_scrshotBack.mainTexture = ScreenShotManager.instance.GetShotImg ();
		_scrshotBack.MakePixelPerfect ();

		if (AchievementManager.instance.IsRewarded (MonoSingleton<Constants>.instance.PhotoMatchFirstRewardAchId))
		{
			_rewardObject.SetActive (false);
		}
		else 
		{
			_rewardObject.SetActive (true);
		}

		string winnerName = GameManager.instance.isPlayerWin ? PhotoMatchManager.instance.GetPlayerName () : PhotoMatchManager.instance.GetEnemyName ();
		// The loser is whichever side did not win, so the two names are never the same side.
		string loserName = !GameManager.instance.isPlayerWin ? PhotoMatchManager.instance.GetPlayerName () : PhotoMatchManager.instance.GetEnemyName ();
		_title.DoRefresh (winnerName, loserName);

		// The ON_NEXT callback is optional; OnOK runs it, if given, before the base close.
		if (it.Contains ("ON_NEXT")) {
			_onNextCallback = it ["ON_NEXT"] as UIPopupActivity.OnClickAction;
		}

		_rewardValue.DoRefresh (MonoSingleton<Constants>.instance.Reward_Facebook_Share_PhotoMatch);
		showButton = true;

		published = false;
		tried = false;
		rewardRequested = false;
	}

	public override void OnOK ()
	{
		if (_onNextCallback != null) {
			_onNextCallback ();
		}

		base.OnOK ();
	}

	public override void OnClose ()
	{
		if (tried) {
			LogManager.instance.UserAction (LogBase.ActionName.SHARE_DONE, "photo");
		} else {
			LogManager.instance.UserAction (LogBase.ActionName.SHARE_SKIP, "photo");
		}

		SetWait(false);
		ScreenShotManager.instance.ResetScreenshot ();
	}

	public void OnShare ()
	{
		tried = true;
		if (published) {
			OnShareResult();
			return;
		}

		SetWait (true);
		StartCoroutine (CheckTimeout ());
		ISocialPlatform platform = CustomSocial.Get (Evdebex.GameAuth.PlatformType.Facebook);

		ScreenShotManager.instance.SavetoFileSelf ();

		string strTitle = StringTable.Instance.GetItem ("Facebook_Share_PhotoMatch_Title");
		string strDesc = StringTable.Instance.Format ("Facebook_Share_PhotoMatch_Desc");
		string url = GameCustomTable.Instance.GetStringValue ("SHARE_URL_PHOTOMATCH");
		string hashTags = "games.celebrate";
		string image = "#boxingstar";

		// The success flag and post id are ignored: every outcome goes through the same finish
		// path.
		platform.Share (strTitle, strDesc, hashTags, MaldivesResources.facebookImgPath, url, image, string.Empty, (bool success, string postId) => {
			OnShareFinish();
		});
	}

	private IEnumerator CheckTimeout ()
	{
		// If the share callback never comes, this wait still ends the share after the platform's
		// timeout.
		yield return YieldInstructionCache.WaitForSeconds (Champion.SocialPlatforms.Facebook.ShareTimeOutSeconds);
		OnShareFinish ();
	}

	private void OnShareFinish ()
	{
		if (rewardRequested) {
			return;
		}
		rewardRequested = true;
		SetWait(false);
		OnShareResult();
		// Stopping coroutines cancels the pending timeout when the callback finishes first.
		StopAllCoroutines ();
	}

	private void OnShareResult()
	{
		// When already rewarded the button is just hidden; otherwise the wait stays up until the
		// force-complete reply, which also refreshes the mail post.
		if (AchievementManager.instance.IsRewarded (MonoSingleton<Constants>.instance.PhotoMatchFirstRewardAchId)) {
			showButton = false;
			SetWait(false);
		} else {
			SetWait(true);
			AchievementManager.instance.RequestForceComplete (MonoSingleton<Constants>.instance.PhotoMatchFirstRewardAchId, (result, status, rewardList) => {
				showButton = false;
				SetWait(false);
				MaldivesMailPost.Instance.Invalidate();
			});
		}
	}

	private void SetWait(bool wait)
	{
		// When no wait indicator is available, both showing and clearing the wait do nothing.
		if (UIWaitResponse.available) {
			if (wait) {
				UIWaitResponse.instance.Add(this, false);
			} else {
				UIWaitResponse.instance.Remove(this);
			}
		}
	}
}
