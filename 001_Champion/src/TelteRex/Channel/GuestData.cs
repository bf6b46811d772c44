/*
 * Guest channel data: GuestUserData pins its values so a guest shows as "GUEST", always counts as
 * playing and can never be invited, while GuestData takes its uid from the stored guest id or from
 * NEW_GUEST_ID in server JSON.
 */
using System;
using TelteRex.Util;
using Evdebex.GameCustomData;
using TelteRex.LitJson;
using System.Collections.Generic;

namespace TelteRex.Channel
{
	public class GuestUserData : ChannelUserData
	{
		public GuestUserData()
		{

		}

		public override string name
		{
			get
			{
				return "GUEST";
			}

			set
			{
				base.name = value;
			}
		}

		public override bool isGamePlaying
		{
			get
			{
				return true;
			}

			set
			{
				base.isGamePlaying = value;
			}
		}

		public override DateTime lastInviteTime
		{
			get
			{
				return CommonUtil.UTCNow;
			}

			set
			{
				base.lastInviteTime = value;
			}
		}

		public override bool CanInvite
		{
			get
			{
				return false;
			}
		}

		[Obsolete("카카오 국내 서비스시에 사용하는 옵션으로 제거 예정입니다.")]
		public override bool messageBlocked
		{
			get
			{
				return true;
			}

			set
			{
				base.messageBlocked = value;
			}
		}
	}


	public class GuestData : ChannelData
	{
		public GuestData()
		{
			meUid = CommonUtil.GetGuestUserId();
		}

		public void SetMyUid(JsonData json)
		{
			if (json.ContainsKey("NEW_GUEST_ID"))
			{
				meUid = (string)json["NEW_GUEST_ID"];
			}
		}

		public void SetMe()
		{
			// Builds a plain ChannelUserData, not a GuestUserData, from the current meUid, so
			// SetMyUid must run first when a new id arrives.
			meData = new ChannelUserData
			{ 
				uid = meUid, 
				profileImageUrl = string.Empty,
				messageBlocked = false 
			};
		}

		public void SetFriends()
		{
			friendList = new Dictionary<string, ChannelUserData>();
		}
	}
}
