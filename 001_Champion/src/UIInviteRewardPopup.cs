/*
 * Shows the invite rewards handed over in the intent by joining them into one string for the
 * localized description and by taking the image sprite name from SPRITENAME.
 */
using System.Collections.Generic;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex.Channel;
using UnityEngine;

public class UIInviteRewardPopup : UIPopupActivity
{
	[SerializeField]
	private UISprite rewardImage;

	[SerializeField]
	private UILabel rewardInfo;

	private List<InviteRewardItem> rewardList;

	public override void OnCreate(Intent it)
	{
		string text = string.Empty;
		rewardList = it["REWARDLIST"] as List<InviteRewardItem>;
		foreach (InviteRewardItem reward in rewardList)
		{
			// Each reward adds type, " / ", amount and "/", so rewards A with 10 and B with 5 give
			// "A / 10/B / 5/".
			text = text + reward._rewardType + " / " + reward.amount + "/";
		}
		rewardInfo.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_FriendInviteRewardGet_Desc", text);
		rewardImage.spriteName = it["SPRITENAME"] as string;
	}

	public override void OnClose()
	{
	}
}
