/*
 * Channel component for guest play: it reports itself as a guest, sends an empty profile parcel
 * and keeps its own GuestData. RefreshGuestData takes the user id from a server reply and stores
 * it twice, once in CommonUtil and once in local prefs under the channel authorize key. Friend and
 * me data are filled through GuestData, and invites are always refused. Gift and social-result
 * calls do the same friend lookup as the other channel components before a send that always
 * succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

using TelteRex.Util;
using TelteRex.LitJson;
using TelteRex.Core;

namespace TelteRex.Channel
{
	public class MaldivesGuest : MaldivesChannelComponent
	{
		private GuestData _channelData = new GuestData();

		public override bool guest
		{
			get { return true; }
		}

		#region Properties
		public override ChannelData channelData
		{
			get { return _channelData; }
		}
		public override JsonData LoginParcel
		{
			// Both values are empty strings, so the parcel keeps the same keys as the other
			// channel components shown.
			get { return new JsonData() 
			{
				["PROFILE_IMAGE_URL"] = string.Empty,
				["FACEBOOK_USER_NAME"] = string.Empty,
			}; }
		}
		#endregion Properties

		public override void RefreshGuestData(JsonData json)
		{
			// SetMyUid must run first, because the two following lines read meUid after it.
			_channelData.SetMyUid(json);
			CommonUtil.SetGuestUserId(_channelData.meUid);
			CommonUtil.SetLocalPrefs(MaldivesChannelManager.CHANNEL_AUTHORIZE_KEY, _channelData.meUid);
		}

		public override void ChannelingInit(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingLogin(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		#region 이벤트 및 공개 프로필 정보 요청
		public override void RequestFriendData(OnActionResult result)
		{
			// The friend list is filled through GuestData.SetFriends, and success follows at once
			// without waiting on any request.
			_channelData.SetFriends();
			Debug.Log(_channelData.friendList);
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void RequestMyData(OnActionResult result)
		{
			_channelData.SetMe();
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingLogout(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingWithdraw(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}
		#endregion 이벤트 및 공개 프로필 정보 요청
		#region 메시지
		public override void RequestSendMessage(string toUid, string message, string templateId, Dictionary<string, string> metaInfo, OnActionResult result)
		{
			// Reports success without sending, so gift and social calls for a found friend succeed
			// too.
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		/// <summary>
		/// When the friend is not found, result gets a client error (-1) at once. The same holds for
		/// the three methods below.
		/// </summary>
		public override void ApGiftChannelFriend(long toMemberIdx, OnActionResult result)
		{
			Evdebex.Friend.FriendProfileData friend = MaldivesFriend.Find(toMemberIdx);
			if (friend == null)
			{
				result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
				return;
			}

			RequestSendMessage(friend.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void GiftRestChannelFriend(long toMemberIdx, OnActionResult result)
		{
			Evdebex.Friend.FriendProfileData friend = MaldivesFriend.Find(toMemberIdx);
			if (friend == null)
			{
				result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
				return;
			}

			RequestSendMessage(friend.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void SocialMatchResultWin(long toMemberIdx, OnActionResult result)
		{
			Evdebex.Friend.FriendProfileData friend = MaldivesFriend.Find(toMemberIdx);
			if (friend == null)
			{
				result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
				return;
			}

			RequestSendMessage(friend.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void SocialMatchResultLose(long toMemberIdx, OnActionResult result)
		{
			Evdebex.Friend.FriendProfileData friend = MaldivesFriend.Find(toMemberIdx);
			if (friend == null)
			{
				result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
				return;
			}

			RequestSendMessage(friend.FriendUID, string.Empty, string.Empty, null, result);
		}
		#endregion 메시지

		#region 초대하기
		public override void InviteChannelFriend(string toUid, OnInviteResult result)
		{
			// Every invite fails with client error -1, whatever toUid is.
			result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR,
				MaldivesResult.ErrorTag.CLIENT, -1, "guest mode is can't invite friend"));
		}
		#endregion 초대하기

		#region 유틸리티
		public override int GetTodayInviteCount()
		{
			// Although the count is 0, CanTodayInvite below does not compare it with the limit; it
			// returns false for any limit.
			return 0;
		}

		public override bool CanTodayInvite()
		{
			return false;
		}
		#endregion 유틸리티
	}
}
