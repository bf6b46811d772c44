using UnityEngine;
using System;
using System.Collections.Generic;

using TelteRex.Util;
using TelteRex.LitJson;
using TelteRex.Core;


using CustomDataTable = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;

namespace TelteRex.Channel
{
	/// <summary>
	/// Facebook channel component. Sign-in and data requests are empty, and init, logout, withdraw
	/// and message sends report success at once.
	/// </summary>
	public class MaldivesFB : MaldivesChannelComponent
	{
		private FacebookData _channelData = new FacebookData();

		public override ChannelData channelData
		{
			get { return _channelData; }
		}
		public override JsonData LoginParcel
		{
			get { return new JsonData() 
			{
				["PROFILE_IMAGE_URL"] = FBManager.GetUserImageUrl(),
				["FACEBOOK_USER_NAME"] = FBManager.GetUserName(),
			}; }
		}

		#region 초기화
		public override void ChannelingInit(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		private void OnInitComplete()
		{
		}
		#endregion 초기화

		#region 로그인
		private void OnLoginComplete()
		{
		}

		public override void ChannelingLogin(OnActionResult result)
		{
		}

		public override void RequestMyData(OnActionResult result)
		{
		}

		public override void RequestFriendData(OnActionResult result)
		{
		}
		#endregion 로그인

		public override void ChannelingLogout(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingWithdraw(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		#region 메시지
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
			InviteFriend(toUid, result);
		}
		#endregion 초대하기

		#region 유틸리티
		/// <summary>
		/// Counts friends whose last invite falls in the current reset window. GetTimezone(false)
		/// is used as minutes. Example: offset 540 and reset term 5h at UTC 02:00 gives local
		/// 11:00. The window end is local midnight + 540min + 5h = 14:00 (UTC midnight + 5h), and the
		/// start is 14:00 the day before; from 14:00 local on, the window is a day later.
		/// </summary>
		public override int GetTodayInviteCount()
		{
			DateTime localNow = CommonUtil.UTCNow.AddMinutes(CommonUtil.GetTimezone(false));
			// The timezone is added to local midnight as well as the reset term, so the window
			// edge is the reset term after UTC midnight.
			TimeSpan resetOffset = new TimeSpan(0, CommonUtil.GetTimezone(false), 0) + CustomDataTable.Instance.GetDataResetTerm();

			DateTime periodEnd = new DateTime(localNow.Year, localNow.Month, localNow.Day, 0, 0, 0).Add(resetOffset);
			if (periodEnd <= localNow)
				periodEnd = periodEnd.AddDays(1);
			DateTime periodStart = periodEnd.AddDays(-1);

			int inviteCount = 0;
			foreach (KeyValuePair<string, ChannelUserData> pair in _channelData.friendList)
			{
				// Invite times are shifted by the same offset as localNow, so both sides compare
				// in one frame.
				DateTime inviteTime = pair.Value.lastInviteTime.AddMinutes(CommonUtil.GetTimezone(false));
				// The start is inclusive and the end exclusive, so an invite exactly at the reset
				// instant counts for the next window.
				if (periodStart <= inviteTime && inviteTime < periodEnd)
					++inviteCount;
			}
			return inviteCount;
		}
		public override bool CanTodayInvite()
		{
			// Equality with the limit blocks inviting, so a limit of 0 never allows an invite.
			return GetTodayInviteCount() < CustomDataTable.Instance.GetTodayInviteLimit();
		}
		#endregion 유틸리티

		/// <summary>
		/// Clears the stored guest id so a later guest session does not reuse it.
		/// </summary>
		public override void RefreshGuestData(JsonData json)
		{
			CommonUtil.SetGuestUserId(string.Empty);
		}
	}
}
