/*
 * Channel component for the global channel, whose calls, apart from invite counting, finish at
 * once without a network request. RequestMyData fills its FacebookData with a fixed Guest id. The
 * gift and social-result methods look up the friend and then forward to RequestSendMessage.
 * GetTodayInviteCount reads the friend list from the same data. RefreshGuestData copies a guest id
 * and token from a server reply into CommonUtil.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TelteRex.Util;
using TelteRex.LitJson;
using TelteRex.Core;


using CustomDataTable = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;

namespace TelteRex.Channel
{
	public class MaldivesGlobal : MaldivesChannelComponent
	{
		/// <summary>
		/// RequestMyData writes the me data here and GetTodayInviteCount reads friendList from it,
		/// while channelData exposes it to callers.
		/// </summary>
		private FacebookData _channelData = new FacebookData();

		#region Properties
		public override ChannelData channelData
		{
			get { return _channelData; }
		}
		public override JsonData LoginParcel
		{
			// A new JsonData is built on each read, so the profile URL and name come from
			// FBManager at that moment.
			get { return new JsonData() 
			{
				["PROFILE_IMAGE_URL"] = FBManager.GetUserImageUrl(),
				["FACEBOOK_USER_NAME"] = FBManager.GetUserName(),
			}; }
		}
		#endregion Properties
		/// <summary>
		/// Init, login, friend data, logout and withdraw all invoke the callback with success
		/// synchronously, before returning.
		/// </summary>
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
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void RequestMyData(OnActionResult result)
		{
			// Me is set from a one-entry map that holds only id = Guest; no profile is fetched
			// before success is reported.
			Dictionary<string, object> temp_data = new Dictionary<string, object>();
			temp_data.Add("id", "Guest");
			_channelData.SetMe(temp_data);
			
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
		/// <summary>
		/// Reports success without sending anything, so a gift or social call for a found friend
		/// also ends in success.
		/// </summary>
		public override void RequestSendMessage(string toUid, string message, string templateId, Dictionary<string, string> metaInfo, OnActionResult result)
		{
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
			// Hands the uid and the callback to the inherited InviteFriend.
			InviteFriend(toUid, result);
		}
		#endregion 초대하기

		#region 유틸리티
		/// <summary>
		/// Counts friends whose last invite falls in the current reset window. GetTimezone(false)
		/// is used as minutes. Example: offset 540 and reset term 5h at UTC 02:00 gives local
		/// 11:00. The window is 14:00 the day before up to 14:00 local (UTC midnight + 5h); from
		/// 14:00 local on, it is a day later.
		/// </summary>
		public override int GetTodayInviteCount()
		{
			DateTime localNow = CommonUtil.UTCNow.AddMinutes(CommonUtil.GetTimezone(false));
			TimeSpan resetOffset = new TimeSpan(0, CommonUtil.GetTimezone(false), 0) + CustomDataTable.Instance.GetDataResetTerm();

			DateTime periodEnd = new DateTime(localNow.Year, localNow.Month, localNow.Day, 0, 0, 0).Add(resetOffset);
			// Uses <= so that at exactly the boundary the next window starts; after this step
			// periodEnd is always later than localNow.
			if (periodEnd <= localNow)
				periodEnd = periodEnd.AddDays(1);
			DateTime periodStart = periodEnd.AddDays(-1);

			int inviteCount = 0;
			// Only each friend's lastInviteTime is read, so a friend counts at most once even if
			// invited twice in the window; an empty friend list gives 0.
			foreach (KeyValuePair<string, ChannelUserData> pair in _channelData.friendList)
			{
				// Shifted by the same minutes as localNow, so both sides of the comparison use one
				// offset.
				DateTime inviteTime = pair.Value.lastInviteTime.AddMinutes(CommonUtil.GetTimezone(false));
				// Half-open range: an invite exactly at periodEnd belongs to the next window.
				if (periodStart <= inviteTime && inviteTime < periodEnd)
					++inviteCount;
			}
			return inviteCount;
		}
		public override bool CanTodayInvite()
		{
			// Example: with a limit of 5, four invites in the window give true and five give
			// false.
			return GetTodayInviteCount() < CustomDataTable.Instance.GetTodayInviteLimit();
		}
		#endregion 유틸리티
		#region 캐쉬
		public override void RefreshGuestData(JsonData json)
		{
			// Each value is written only when its key is present; an absent key leaves the stored
			// guest id or token as it was.
			if (JsonExtension.ContainsKey(json, "NEW_GUEST_ID"))
				CommonUtil.SetGuestUserId((string)json["NEW_GUEST_ID"]);

			if (JsonExtension.ContainsKey(json, "GUEST_TOKEN"))
				CommonUtil.SetGuestToken((string)json["GUEST_TOKEN"]);
		}
		#endregion 캐쉬
	}
}
