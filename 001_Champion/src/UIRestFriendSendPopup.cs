/*
 * Shows a confirmation for sending a gift to a friend. OnCreate takes the friend from the
 * FriendData intent entry and builds the reward from the type, id and value in the game custom
 * table. It then fills the localized title and description, shows the reward image, and passes the
 * intent to SetOnOK.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using StringTable = Evdebex.StringTable.StringTable;
using Evdebex.Friend;
using Champion.UI;
using Champion.Util;
using Evdebex.Rewards;

public class UIRestFriendSendPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _name;

	[SerializeField]
	private UITexture _reward;

	[SerializeField]
	private UILabel _desc;
	
	private FriendProfileData _friend;

	public override void OnCreate (Intent it)
	{
		_friend = (FriendProfileData)it ["FriendData"];

		// The reward shown comes entirely from table settings and does not depend on which friend
		// was chosen.
		RewardItem _rewardItem = new RewardItem (
			BaseTable<int,Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetResetFriendPointRewardType (),
			BaseTable<int,Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetResetFriendPointRewardId (),
			BaseTable<int,Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetResetFriendPointRewardValue ());

		_name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_Globalfriendmenu_Giftrestfriend_Title");
		_desc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_Globalfriendmenu_Giftrestfriend_Description");
		UITextureExtension.Set (_reward, _rewardItem);

		SetOnOK (it);
	}

	public override void OnClose ()
	{
	}
}
