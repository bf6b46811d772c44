/*
 * Fills one recycled row of the friend point mail list with the sender name, a greeting, the time
 * left, the reward and a thumbnail. The greeting is the friend's own intro message when the sender
 * is a known friend. For any other sender it is one of five stock greetings, picked by a random
 * generator seeded with the sender index, so each sender gets the same line on every redraw. While
 * the scroll view still has momentum, the thumbnail download waits in a coroutine and starts after
 * the view has stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evdebex.Friend;
using Evdebex.Mail;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;

public class UIFriendPointMailListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _name;

	[SerializeField]
	private UITexture _thumbnail;

	[SerializeField]
	private UILabel _reply;

	[SerializeField]
	private UILabel _remainTime;

	[SerializeField]
	private UILabel _rewardValue;

	private UIRecyclingScrollView _targetScrollView;

	private Coroutine _delayThumbnail;

	private bool _createListItem;

	public MailData Mail { get; private set; }

	private IEnumerator DelayThumbnail()
	{
		while (_targetScrollView != null && _targetScrollView.isMomentum)
		{
			yield return null;
		}
		// The short pause after scrolling stops keeps a quick flick followed by another from
		// starting downloads for rows that are about to be recycled.
		yield return YieldInstructionCache.WaitForSeconds(0.25f);
		_thumbnail.DownloadTextureEncrypt(this, Mail.SenderProfileImgUrl);
	}

	public void CreateMailItem(MailData mailData, UIRecyclingScrollView scrollView)
	{
		// Compared with == against the stored mail; only a row that is already built and gets the
		// same mail again skips the redraw.
		bool sameMail = _createListItem && Mail == mailData;
		Mail = mailData;
		// Mail is stored even when the item is already built; labels stay as first drawn only while
		// the same mail is passed again, and a recycled item is redrawn for its new mail.
		if (Mail == null || sameMail)
		{
			return;
		}
		_targetScrollView = scrollView;
		StringTable stringTable = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance;
		_name.text = stringTable.Format("Popup_CommonRank_SocialGraph_NickNameColor", mailData.SenderName);
		FriendProfileData friendProfileData = MaldivesFriend.Find(mailData.FromMemberIdx);
		string empty = string.Empty;
		if (friendProfileData != null)
		{
			empty = friendProfileData.IntroMessage;
		}
		else
		{
			string[] greetings = new string[5]
			{
				stringTable.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_001"),
				stringTable.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_002"),
				stringTable.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_003"),
				stringTable.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_004"),
				stringTable.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_005")
			};
			empty = greetings[new System.Random((int)mailData.FromMemberIdx).Next(0, greetings.Length)];
		}
		_reply.text = stringTable.Format("Popup_CommonRank_SocialGraph_GreetingColor", empty);
		TimeSpan remainTime = GetRemainTime();
		_remainTime.text = stringTable.Format("Popup_LooterLeagueRank_FriendPointTap_RemainTime", StringTableExtension.ToString(remainTime, 1));
		_rewardValue.text = stringTable.Format("Popup_LooterLeagueRank_FriendPointTap_ReceivePoint", mailData.MailReward.VALUE);
		// Stopping by name only affects coroutines that were started by that name on this
		// behaviour.
		StopCoroutine("DownloadUITexture");
		if (_delayThumbnail != null)
		{
			StopCoroutine("DelayThumbnail");
			_delayThumbnail = null;
		}
		// Resetting to the default image keeps a recycled row from showing the previous sender's
		// picture until the new download finishes.
		_thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
		if (!_targetScrollView.isMomentum)
		{
			_thumbnail.DownloadTextureEncrypt(this, mailData.SenderProfileImgUrl);
		}
		else
		{
			_delayThumbnail = StartCoroutine("DelayThumbnail");
		}
		_createListItem = true;
	}

	public TimeSpan GetRemainTime()
	{
		if (Mail == null)
		{
			// With no mail the span equals the current UTC ticks. Once a mail has expired, the
			// subtraction below gives a negative span.
			return new TimeSpan(TelteRex.Util.CommonUtil.UTCNow.Ticks);
		}
		return Mail.ExpireDate - TelteRex.Util.CommonUtil.UTCNow;
	}

	public void OnShowTargetProfile()
	{
		if (Mail != null)
		{
			UIPanelManager.ShowProfilePanel(Mail.FromMemberIdx);
		}
	}
}
