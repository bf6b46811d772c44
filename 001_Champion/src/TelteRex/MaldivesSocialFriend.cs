/*
 * Caches the friend screens' lists per eFriendType and the friend-point mail list, updating them
 * from FriendService replies or a mail packet. Each Request method forwards to the service, then
 * Set or Remove replaces the cached list on success, removes the affected member or shows a
 * failure popup. Both helpers call done regardless of the outcome. GetFriendList creates an empty
 * entry on first use, so callers and later updates share one list object. The two static
 * timestamps, read through Remain, give the seconds left in the refresh cool-down.
 */
using System;
using System.Collections.Generic;
using Evdebex.Friend;
using Evdebex.Mail;
using Evdebex.Rewards;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;

namespace TelteRex
{
	/// <summary>
	/// The friend screens' lists by kind (friends, requests received, recommended, social-network
	/// friends) and the friend-point mails, kept from FriendService's answers; the refresh buttons
	/// of the request and recommend lists wait RefreshDelaySeconds between requests.
	/// </summary>
	public class MaldivesSocialFriend : MaldivesBase<MaldivesSocialFriend>
	{
		public const int RefreshDelaySeconds = 10;

		/// <summary>
		/// While a stamp is left at DateTime.MinValue the elapsed time is huge and Remain returns
		/// 0, so a refresh is allowed at once.
		/// </summary>
		public static DateTime delayRelationTime;
		public static DateTime delayInviteTime;

		readonly Dictionary<eFriendType, List<FriendProfileData>> lists = new Dictionary<eFriendType, List<FriendProfileData>>();
		List<MailData> pointList = new List<MailData>();

		static int Remain(DateTime since)
		{
			// Rounds the rest up: 3.2 s after the stamp, 10 - 3.2 = 6.8 gives 7, and from 10 s on
			// the result is 0.
			double left = RefreshDelaySeconds - (CommonUtil.UTCNow - since).TotalSeconds;
			return left > 0 ? (int)Math.Ceiling(left) : 0;
		}

		/// <summary>Seconds before the request list may be asked for again.</summary>
		public static int GetRelationTime() { return Remain(delayRelationTime); }

		/// <summary>Seconds before the recommend list may be asked for again.</summary>
		public static int GetInviteTime() { return Remain(delayInviteTime); }

		public List<FriendProfileData> GetFriendList(eFriendType type)
		{
			List<FriendProfileData> list;
			// A missing type gets a new empty list stored in the map. The returned list is
			// therefore live, and adding to it changes the cache.
			if (!lists.TryGetValue(type, out list))
				lists[type] = list = new List<FriendProfileData>();
			return list;
		}

		/// <summary>The friends in rest state (long absent): they get the rest-friend gift.</summary>
		public List<FriendProfileData> GetInactiveFriendList(eFriendType type)
		{
			return GetFriendList(type).FindAll(FriendService.IsRestStateFriend);
		}

		public int GetFriendCount(eFriendType type) { return GetFriendList(type).Count; }

		public FriendProfileData Find(eFriendType type, long memberIdx)
		{
			return GetFriendList(type).Find(f => f.MemberIdx == memberIdx);
		}

		public List<MailData> GetPointList() { return pointList; }

		void Set(eFriendType type, MaldivesResult result, List<FriendProfileData> list, Action done)
		{
			// A failed reply keeps the previous list, and a null list on success becomes empty.
			if (result.isSuccess)
				lists[type] = list ?? new List<FriendProfileData>();
			if (done != null)
				done();
		}

		public void RequestFriendList(Action done)
		{
			FriendService.RequestFriendList((r, list) => Set(eFriendType.Friend, r, list, done));
		}

		public void RequestRecommandFriendList(Action done)
		{
			FriendService.RequestRecommandFriendList((r, list) => Set(eFriendType.Recommend, r, list, done));
		}

		public void RequestFriendAvailableMemberList(Action done)
		{
			FriendService.RequestFriendAvailableMemberList((r, list) => Set(eFriendType.Relation, r, list, done));
		}

		/// <summary>Looks a player up by name; a found player is listed first among the recommended.</summary>
		public void RequestFindFriendByName(string name, FriendService.OnFindFriendByName callback)
		{
			FriendService.RequestFindFriendByName(name, r =>
			{
				// After a found name the recommend list is refreshed first, and callback runs only
				// once that refresh answers, whatever its result. A failed lookup calls back at
				// once.
				if (r.isSuccess)
					RequestRecommandFriendList(() => { if (callback != null) callback(r); });
				else if (callback != null)
					callback(r);
			});
		}

		public void RequestPointFriendList(Action done)
		{
			TelteRexController.Instance.SendPacket("Mail/DownloadFriendPointMailList", new JsonData(), (MaldivesResult r, JsonData req, JsonData ack) =>
			{
				if (r.isSuccess)
					pointList = ack.ContainsKey("MAIL_LIST") ? JsonMapper.ToObject<List<MailData>>(ack["MAIL_LIST"].ToJson()) : new List<MailData>();
				if (done != null)
					done();
			});
		}

		public void RequestSendPoint(long memberIdx, bool isRestUser, bool withMail, FriendService.OnGiftAP callback)
		{
			FriendService.SendFriendPoint(memberIdx, isRestUser, withMail, (r, lastGift, reward) =>
			{
				// Only a cached friend gets its last gift time updated. The callback is passed the
				// reply either way.
				FriendProfileData friend = Find(eFriendType.Friend, memberIdx);
				if (r.isSuccess && friend != null)
					friend.lastGameFriendGiftAPTime = lastGift;
				if (callback != null)
					callback(r, lastGift, reward);
			});
		}

		/// <summary>Asks to be friends; the player leaves the list it was offered in.</summary>
		public void RequestWishFriend(long memberIdx, eFriendType fromList, Action done)
		{
			FriendService.RequestWishFriend(memberIdx, (r, profile) => Remove(fromList, memberIdx, r, done));
		}

		public void RequestAcceptFriend(long memberIdx, Action done)
		{
			FriendService.RequestAcceptFriend(memberIdx, (r, profile) =>
			{
				// The accepted profile is appended to the friend list before the member leaves the
				// request list.
				if (r.isSuccess && profile != null)
					GetFriendList(eFriendType.Friend).Add(profile);
				Remove(eFriendType.Relation, memberIdx, r, done);
			});
		}

		public void RequestRejectFriend(long memberIdx, Action done)
		{
			FriendService.RequestRejectFriend(memberIdx, r => Remove(eFriendType.Relation, memberIdx, r, done));
		}

		/// <summary>Rejects every request received, one after another.</summary>
		public void RequestRejectAllFriend(Action done)
		{
			// Works on a copy, since each reject removes the member from the cached request list
			// while this walk goes on.
			List<FriendProfileData> pending = new List<FriendProfileData>(GetFriendList(eFriendType.Relation));
			RejectNext(pending, done);
		}

		void RejectNext(List<FriendProfileData> pending, Action done)
		{
			if (pending.Count == 0)
			{
				if (done != null)
					done();
				return;
			}
			long memberIdx = pending[0].MemberIdx;
			pending.RemoveAt(0);
			// The next reject starts only when this one has answered. A failure shows a popup and
			// the walk still goes on, because Remove calls done in both cases.
			RequestRejectFriend(memberIdx, () => RejectNext(pending, done));
		}

		public void RequestDeleteFriend(long memberIdx, Action done)
		{
			FriendService.RequestDeleteFriend(memberIdx, r => Remove(eFriendType.Friend, memberIdx, r, done));
		}

		void Remove(eFriendType type, long memberIdx, MaldivesResult result, Action done)
		{
			if (result.isSuccess)
				GetFriendList(type).RemoveAll(f => f.MemberIdx == memberIdx);
			else
				UIPopupShortcut.CreateServerRequestFailed(result);
			if (done != null)
				done();
		}
	}
}
