/*
 * Stands in for a platform channel when running in the editor: init, login, logout, withdraw,
 * friend-data and message requests report success through their callback at once, with no remote
 * call. The user's own data comes from the configured editor login id and is stored in the
 * FacebookData instance that channelData exposes. The four friend actions look the friend up by
 * member index and, when found, pass its uid to RequestSendMessage, which just reports success.
 * Invite counting reads friendList from that same FacebookData.
 */
using System;
using System.Collections.Generic;
using TelteRex.LitJson;
using Evdebex.Xml;
using Evdebex.GameCustomData;
using Champion.Util;
using Evdebex.Friend;
using TelteRex.Util;

namespace TelteRex.Channel
{
	public class BrinovelChannelForEditor : MaldivesChannelComponent
	{
		public BrinovelChannelForEditor()
		{

		}

		#region 기본 변수

		/// <summary>
		/// The one channel data instance, returned by channelData and filled by RequestMyData; it
		/// is created with the object, so channelData is never null.
		/// </summary>
		private FacebookData _channelData = new FacebookData();
		#endregion

		#region 전채 유저 데이터

		public override ChannelData channelData
		{
			get
			{
				return _channelData;
			}
		}

		public override JsonData LoginParcel
		{
			get
			{
				// A fresh empty JsonData on each read, so this channel adds no login fields.
				JsonData jd = new JsonData();

				return jd;
			}
		}
		#endregion

		#region IChannelInterface의 상속받은 메소드 ( 이하 플랫폼 별 요청 )

		public override void ChannelingInit(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingLogin( OnActionResult result )
		{
            // 로그인 과계는 플랫폼마다 맞게 구성해야합니다.
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void RequestFriendData(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void RequestMyData(OnActionResult result)
		{
			// Builds the dictionary shape FacebookData.SetMe reads; only "id" is given, so
			// meData.name stays null and GetNameWithoutUnsupportedChar yields "Guest".
			Dictionary<string , object > ht = new Dictionary<string, object>();

			ht.Add("id" , Configuration.Editor.LoginId );

			_channelData.SetMe(ht);

			result.Invoke( MaldivesResult.CreateSuccess() );
		}

		public override void ChannelingLogout(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingWithdraw(OnActionResult result)
		{
			result.Invoke(MaldivesResult.CreateSuccess());
		}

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
			// A found friend reaches RequestSendMessage with empty message and template and null
			// meta info, so the caller's result gets that method's success.
			FriendProfileData friendProfile = MaldivesFriend.Find(toMemberIdx);

			if (friendProfile == null)
			{
				result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
				return;
			}

			// TEST 코드 : 전송
			RequestSendMessage(friendProfile.FriendUID, "", "", null, result);
        }

		public override void GiftRestChannelFriend(long toMemberIdx, OnActionResult result)
        {
            FriendProfileData friendProfile = MaldivesFriend.Find(toMemberIdx);

            if (friendProfile == null)
            {
                result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
                return;
            }

            // TEST 코드 : 전송
            RequestSendMessage(friendProfile.FriendUID, "", "", null, result);
		}

		public override void SocialMatchResultWin(long toMemberIdx, OnActionResult result)
        {
            FriendProfileData friendProfile = MaldivesFriend.Find(toMemberIdx);

            if (friendProfile == null)
            {
                result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
                return;
            }

            // TEST 코드 : 전송
            RequestSendMessage(friendProfile.FriendUID, "", "", null, result);
		}

		public override void SocialMatchResultLose(long toMemberIdx, OnActionResult result)
		{
            FriendProfileData friendProfile = MaldivesFriend.Find(toMemberIdx);

            if (friendProfile == null)
            {
                result.Invoke(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "friend not found"));
                return;
            }

            // TEST 코드 : 전송
            RequestSendMessage(friendProfile.FriendUID, "", "", null, result);
		}

		public override void InviteChannelFriend(string toUid, OnInviteResult result)
		{
			// Forwards to the inherited InviteFriend with the same uid and callback.
			InviteFriend(toUid, result);
		}

		/// <summary>
		/// Counts friends whose last invite falls in the window from the most recent reset boundary up
		/// to the next one. Times are shifted to local time using the timezone offset in
		/// minutes.
		/// </summary>
		public override int GetTodayInviteCount()
		{
			// Local now is UTC plus the timezone offset, which GetTimezone gives in minutes.
			DateTime localNow = CommonUtil.UTCNow.AddMinutes( CommonUtil.GetTimezone( false ) );

			DateTime todayLimitTime, yesterdayLimitTime;
            TimeSpan baseTimeSpan = new TimeSpan(0, CommonUtil.GetTimezone(false), 0);
            // The boundary's distance from local midnight is the timezone offset plus the table's
            // reset term.
            TimeSpan dataResetTime = baseTimeSpan + BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetDataResetTerm();

			todayLimitTime = new DateTime(localNow.Year, localNow.Month, localNow.Day, 
				                     0, 0, 0);
			todayLimitTime = todayLimitTime.Add(dataResetTime);
			// Example with offset 0 and reset term 5 hours: at local 03:00 the 05:00 boundary is
			// still ahead, so the window is yesterday 05:00 to today 05:00; at 06:00 it has passed
			// and the window becomes today 05:00 to tomorrow 05:00.
			if (localNow >= todayLimitTime)
			{
				todayLimitTime = todayLimitTime.AddDays(1);
			}

			yesterdayLimitTime = todayLimitTime.AddDays(-1);

			int inviteCount = 0;

            foreach (KeyValuePair<string, ChannelUserData> pair in _channelData.friendList)
			{
				// Each invite time gets the same shift as localNow; the window includes its start
				// and excludes its end.
				DateTime localInviteTime = pair.Value.lastInviteTime.AddMinutes(CommonUtil.GetTimezone(false));
				
				// 오늘 초대
				if (yesterdayLimitTime <= localInviteTime && todayLimitTime > localInviteTime)
				{
					inviteCount++;
				}
			}

			return inviteCount;
		}

		public override bool CanTodayInvite()
		{
			// True only while the count is strictly below the table limit, e.g. with limit 20 a
			// count of 19 allows one more invite and 20 does not.
			return GetTodayInviteCount() < BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetTodayInviteLimit();
		}

		public override void RefreshGuestData(JsonData json)
		{

			// A missing NEW_GUEST_ID or GUEST_TOKEN leaves that stored value as it was, while the
			// authorize key is always written with the editor login id.
			if (json.ContainsKey("NEW_GUEST_ID"))
			{
				CommonUtil.SetGuestUserId((string)json["NEW_GUEST_ID"]);
			}

			CommonUtil.SetLocalPrefs(MaldivesChannelManager.CHANNEL_AUTHORIZE_KEY, Configuration.Editor.LoginId);

			if(json.ContainsKey("GUEST_TOKEN"))
			{
				CommonUtil.SetGuestToken((string)json["GUEST_TOKEN"]);
			}
		}
        #endregion
	}
}
