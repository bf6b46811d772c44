/*
 * Holds the player's friend profiles and per-friend notifications, which Init reads from the
 * Intent and loads into lookup tables, and answers static queries against them. Each profile
 * object is shared by a login-sorted list, a member-index table and a UID table. Init sets
 * isLoaded before the invite-reward download returns, so InviteRewards and DefaultInviteReward
 * stay at their earlier values, null on first load, until that callback succeeds. The static
 * accessors return null or zero while Available is false.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Notification;
using Evdebex.Friend;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.Mail;
using System;

namespace TelteRex
{
	public class MaldivesFriend : MaldivesBase<MaldivesFriend>
	{
		/// <summary>
		/// Keyed by MemberIdx, it holds the same profile objects as _friendList and
		/// _friendUidTable, so a field changed through one table is seen through the other two.
		/// </summary>
		Dictionary<long, FriendProfileData>								_friendTable 		= null;
		Dictionary<string, FriendProfileData>							_friendUidTable 	= null;
		List<FriendProfileData>											_friendList 		= null;
		/// <summary>
		/// The outer key is the member index and the inner key is NotificationID, so a member holds
		/// at most one notification per type.
		/// </summary>
		Dictionary<long, Dictionary<NotificationTypes, NotificationItem>>	_friendNotification = null;
		List<FriendInviteData>											_inviteRewards 		= null;
		RewardItem														_defaultInviteReward= null;

		/// <summary>
		/// Compares b against a, so the list runs from most recent login to oldest.
		/// </summary>
		static Comparison<FriendProfileData>	LoginTimeCompareFunc = 
			(a, b) => b.LastLoginTime.CompareTo( a.LastLoginTime );

		/// <summary>
		/// Sorts in ascending order of reaching point, e.g. thresholds 10, 5, 20 become 5, 10, 20,
		/// and Init then takes its default reward from the 5 entry.
		/// </summary>
		static Comparison<FriendInviteData>		InvitePointCompareFunc = 
			(a, b) => a.InviteReachingPoint.CompareTo( b.InviteReachingPoint );
		
		/// <summary>
		/// The tables are created once and cleared on each call, so a repeated Init replaces the
		/// earlier data instead of merging with it.
		/// </summary>
		public override void Init (Intent it)
		{
			var notifications = it["NOTIFICATION_LIST"] as Dictionary<long, List<NotificationItem>>;
			var	friends 	  = it["FRIENDS_LIST"] as List<FriendProfileData>;

			if( _friendTable == null ){
				_friendTable = new Dictionary<long, FriendProfileData>();
			}
			if( _friendList == null ){
				_friendList = new List<FriendProfileData>();
			}

			if(_friendUidTable == null)
				_friendUidTable = new Dictionary<string, FriendProfileData>();

			if( _friendNotification == null ){
				_friendNotification = new Dictionary<long, Dictionary<NotificationTypes, NotificationItem>>();
			}

			_friendTable.Clear();
			_friendNotification.Clear();
			_friendList.Clear();
			_friendUidTable.Clear();

			if( notifications != null )
			{
				_friendNotification.Clear();
				foreach( var notify in notifications )
				{
					_friendNotification.Add( notify.Key, new Dictionary<NotificationTypes, NotificationItem>() );
					foreach( var note in notify.Value )
					{
						// Add throws if one member's list holds two notifications with the same
						// NotificationID.
						_friendNotification[notify.Key].Add( note.NotificationID, note );
					}
				}
			}
			if( friends != null )
			{
				foreach( var fdata in friends )
				{
					// A profile with an empty name goes into none of the three tables, so Count,
					// IndexOf and Find all ignore it.
					if(string.IsNullOrEmpty( fdata.UserName ))
						continue;
					
					_friendList.Add( fdata );
					// A duplicate MemberIdx or FriendUID makes Add throw, after the profile was
					// already appended to _friendList.
					_friendTable.Add( fdata.MemberIdx, fdata );

					_friendUidTable.Add(fdata.FriendUID,fdata);
				}
				
				// Sorting after all profiles are added makes IndexOf(0) return the friend who
				// logged in most recently.
				_friendList.Sort( LoginTimeCompareFunc );
			}

			isLoaded = true;

			// On failure the callback leaves _inviteRewards and _defaultInviteReward unchanged.
			FriendService.DownloadInviteFriendRewards(
				(result, rewards) => {
					if(result.isSuccess)
					{
						_inviteRewards				= rewards;
						_inviteRewards.Sort( InvitePointCompareFunc  );

						if(_inviteRewards.Count > 0)
						{
							var reward0				= _inviteRewards[0];
							if(reward0 != null && reward0.Rewards != null && reward0.Rewards.Count > 0)
								_defaultInviteReward= reward0.Rewards[0];
						}
					}
				}
			);
			
			base.Init (it);
		}
		
		public static FriendProfileData IndexOf( int index )
		{
			if( Available == false )return null;

			List<FriendProfileData> dataList = Instance._friendList;
			// Indexes the login-sorted list, returning null outside 0 to Count-1.
			if( dataList == null || index < 0 || index >= dataList.Count )return null;

           
            return dataList[ index ];
		}

		public static List<FriendProfileData> GetQuiescenceUser()
		{
			if( Available == false )return null;

			List<FriendProfileData> 	dataList = Instance._friendList;
			if( dataList == null || dataList.Count <= 0)
				return null;

			// Returns a new list, which may be empty, whereas an empty friend list yields null.
			return dataList.FindAll( 
				// filter
				o => {
                    return FriendService.IsRestStateFriend(o);
                }
			);
		}

		public static bool IsExist( long memberIdx )
		{
			return Find( memberIdx ) != null;
		}

		public static bool IsExist(string uid)
		{
			return Find(uid) != null;
		}

		public static bool IsPlaying(string uid){
			FriendProfileData fData = Find (uid);

			return fData!=null && fData.IsGamePlaying;
		}

		public static FriendProfileData Find( long memberIdx )
		{
			if( Available == false )return null;

			Dictionary<long, FriendProfileData> table = Instance._friendTable;
			FriendProfileData data = null;
			if( table != null ){
				table.TryGetValue( memberIdx, out data );
			}
			return data;
		}

		public static FriendProfileData Find(string uid)
		{
			if( Available == false )
				return null;

			Dictionary<string, FriendProfileData> table = Instance._friendUidTable;
			FriendProfileData data = null;
			if( table != null ){
				// A null uid makes Dictionary.TryGetValue throw, so callers should pass a non-null
				// UID.
				table.TryGetValue( uid, out data );
			}
			return data;
		}

		public static GearItem GetGearItem(long memberIdx){
			if( Available == false )return null;
			FriendProfileData fData = Find( memberIdx );
			if(fData!=null)
				return fData.GetGloveItem ();
			return null;
		}

		public static Dictionary<NotificationTypes, NotificationItem> GetNotifications( long memberIdx )
		{
			if( Available == false )return null;

			Dictionary<long, Dictionary<NotificationTypes, NotificationItem>> noti = Instance._friendNotification;
			Dictionary<NotificationTypes, NotificationItem>	data = null;
			if( noti != null ){
				noti.TryGetValue( memberIdx, out data );
			}
			return data;
		}

		public static int Count
		{
			get{
				// The member-index table has the same size as _friendList, since Init fills both
				// with the same profiles.
				return Available && Instance._friendTable != null ?
					Instance._friendTable.Count : 0;
			}
		}

		public static RewardItem DefaultInviteReward
		{
			get
			{
				return Available ? Instance._defaultInviteReward : null;
			}
		}
		
		public static List<FriendInviteData> InviteRewards
		{
			get
			{
				return Available ? Instance._inviteRewards : null;
			}
		}

		public static FriendInviteData FindInviteReward( int inviteCount )
		{
			List<FriendInviteData> inviteRewards = InviteRewards;
			if( inviteRewards == null )return null;
			
			// This needs an exact match, so with thresholds 5 and 10 a count of 7 returns null.
			for( int index = 0; index < inviteRewards.Count; ++index )
			{
				if( inviteRewards[index].InviteReachingPoint == inviteCount )return inviteRewards[index];
			}
			return null;
		}

		/// <summary>
		/// 친구 랜덤 뽑기 보상 요청
		/// </summary>
		/// <param name="result"></param>
		public static void OnRequestFriendGacha(FriendService.OnGachaResult result)
		{
			FriendService.RequestFriendGacha (result);
		}

		/// <summary>
		/// 메일 보상 수령
		/// </summary>
		/// <param name="mail"></param>
		/// <param name="callback"></param>
		public static void OnRequestRewardPoint(MailData mail, MailService.OnReadMail callback){
			// For a null mail the callback is never invoked.
			if (mail == null) {
				return;
			}

			MailService.ReadMail (mail, null, (result, data) => {
				if(callback != null){
					callback(result, data);
				}
			});
		}

		/// <summary>
		/// 친구에게 포인트 보내는
		/// </summary>
		/// <param name="memberIdx"></param>
		/// <param name="isRestUser"></param>
		/// <param name="withExternalMessage"></param>
		/// <param name="result"></param>
		public static void OnRequestSendPoint(long memberIdx, bool isRestUser, bool withExternalMessage, FriendService.OnGiftAP result)
		{
			FriendService.SendFriendPoint( memberIdx, isRestUser, withExternalMessage, (server_result, lastGameFriendGiftApTime, restFriendReward) => {
                // The cached gift time is updated only on success and only if the friend is still
                // in the table, but the caller's callback runs either way.
                if (server_result.isSuccess && MaldivesFriend.Instance._friendTable.ContainsKey(memberIdx))
                {
                    MaldivesFriend.Instance._friendTable[memberIdx].lastGameFriendGiftAPTime = lastGameFriendGiftApTime;
                }

				if(result != null)
					result(server_result, lastGameFriendGiftApTime, restFriendReward);
			} );
		}

		public static void CheckUseInductionFriendPoint()
		{
			if( PCDataManager.available == false )return;
			
			var rewardGachaFriendPointPeriod		= Constants.instance.GetFriendPointRewardGachaPeriod();
			
			// A period of zero or less turns the guide popup off.
			if(rewardGachaFriendPointPeriod <= 0)
				return;
			
			// With a period of 100, holding 250 friend points shows the popup, and so does holding
			// exactly 100.
			if(PCDataManager.instance.FriendPoint >=rewardGachaFriendPointPeriod )
				UIPopupUtil.ShowCommonPopup( 		Evdebex.StringTable.StringTable.Instance.GetItem("Popup_FriendPointProductUseGuide_Title"), 
					                                Evdebex.StringTable.StringTable.Instance.GetItem("Popup_FriendPointProductUseGuide_Desc") );
		}
	}
}
