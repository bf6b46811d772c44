/*
 * Offers a Facebook link with a reward amount read from the constants table, and logs automatic
 * opening and closing. Connecting dismisses the popup and starts the link. After a new link it
 * chains a prompt for the device's default platform when that platform isn't linked yet, and
 * otherwise confirms success.
 */
using UnityEngine;
using Champion;
using Champion.UI;
using Champion.SocialPlatforms;
using TelteRex;
using Evdebex.Xml;

public class UIFacebookConnectPopup : UIPopupActivity, IResponse
{	
	[SerializeField] private UILabelHelper rewardText;

	bool connect = false;

	public override void OnCreate(Intent it)
	{
		rewardText.DoRefresh (new object[] {BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance[Evdebex.Constants.ConstantsType.FACEBOOK_CONNECT_REWARD]});
		
		LogManager.instance.UserAction (LogBase.ActionName.FACEBOOK_POPUP_OPEN_AUTO);
	}

	public override void OnClose()
	{
		if (!connect)
			LogManager.instance.UserAction (LogBase.ActionName.FACEBOOK_POPUP_CLOSE_AUTO);			
	}

	public void OnClickConnectButton()
	{ 
		// Set before OnCancel, so OnClose, whenever it runs after this, skips the automatic-close
		// log.
		connect = true;
		LogManager.instance.UserAction (LogBase.ActionName.FACEBOOK_POPUP_CONNECT, GameService.loginPlatform.ToString());

		OnCancel();

		var pt = Evdebex.GameAuth.PlatformType.Facebook;
		// The popup is already dismissed at this point, so an existing link ends the flow with no
		// further message.
		if (GameService.IsLinked(pt)) return;

		GameService.Link(pt, (result, linkInfo)=>{
			if (result.isSuccess)
			{  
				switch(linkInfo.platformLinkType)
				{
					case Evdebex.GameAuth.PlatformLinkType.NEW_LINKED:
						// Only Game Center and Google Play Games get a follow-up prompt; any other
						// default platform gets neither a prompt nor the success popup.
						var needNextLink = !GameService.IsLinked(CustomSocial.DefaultPlatform);
						if (needNextLink)
						{
							//game center
							switch(CustomSocial.DefaultPlatform)
							{
								case Evdebex.GameAuth.PlatformType.GAME_CENTER:
									UIPopupUtil.ShowLinkGameCenterPopup(OnClickDefaultPlatform);
									break;
								case Evdebex.GameAuth.PlatformType.GOOGLE_PLAY_GAMES:
									UIPopupUtil.ShowLinkGooglePlayPopup(OnClickDefaultPlatform);
									break;
							}
						}
						else
						{
							UIPopupUtil.ShowSuccessLinkFacebookPopup();
						}
						break;
					case Evdebex.GameAuth.PlatformLinkType.ALREADY_EXIST:
						UIPopupUtil.ShowLinkErrorAlreadyExist(pt, linkInfo);
						break;
				}

				// Runs after any successful link result, including link types the switch does not
				// handle.
				MaldivesMailPost.Instance.Invalidate();
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	} 

	private void OnClickDefaultPlatform()
	{  
		var deftPlatform = CustomSocial.DefaultPlatform;
		if (GameService.IsLinked(deftPlatform))
			return;
	
		GameService.Link(deftPlatform, (result, linkInfo) =>
		{ 
			if (!result.isSuccess)
			{ 
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}
}
