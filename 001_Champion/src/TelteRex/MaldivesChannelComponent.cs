using System.Collections.Generic;
using TelteRex.Channel;
using TelteRex.LitJson;

namespace TelteRex
{
	/// <summary>
	/// A login channel (guest, social network, global): its player and friend data, login and
	/// logout, and the messages, gifts and invites it sends to friends.
	/// </summary>
	public abstract class MaldivesChannelComponent : IMaldivesChannel
	{
		public delegate void OnActionResult(MaldivesResult result);
		public delegate void OnInviteResult(MaldivesResult result);

		public virtual bool guest { get { return false; } }
		public abstract ChannelData channelData { get; }
		/// <summary>The channel's part of the login request.</summary>
		public abstract JsonData LoginParcel { get; }

		public abstract void RefreshGuestData(JsonData json);
		public abstract void ChannelingInit(OnActionResult result);
		public abstract void ChannelingLogin(OnActionResult result);
		public abstract void RequestFriendData(OnActionResult result);
		public abstract void RequestMyData(OnActionResult result);
		public abstract void ChannelingLogout(OnActionResult result);
		public abstract void ChannelingWithdraw(OnActionResult result);
		public abstract void RequestSendMessage(string toUid, string message, string templateId, Dictionary<string, string> metaInfo, OnActionResult result);
		public abstract void ApGiftChannelFriend(long toMemberIdx, OnActionResult result);
		public abstract void GiftRestChannelFriend(long toMemberIdx, OnActionResult result);
		public abstract void SocialMatchResultWin(long toMemberIdx, OnActionResult result);
		public abstract void SocialMatchResultLose(long toMemberIdx, OnActionResult result);
		public abstract void InviteChannelFriend(string toUid, OnInviteResult result);
		public abstract int GetTodayInviteCount();
		public abstract bool CanTodayInvite();

		/// <summary>Marks the channel friend invited now (the invite cooldown starts) and reports success.</summary>
		protected void InviteFriend(string toUid, OnInviteResult result)
		{
			ChannelUserData friend;
			if (channelData != null && channelData.friendList != null && channelData.friendList.TryGetValue(toUid, out friend))
				friend.lastInviteTime = TelteRex.Util.CommonUtil.UTCNow;
			if (result != null)
				result(MaldivesResult.CreateSuccess());
		}
	}
}
