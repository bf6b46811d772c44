using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Event;
using TelteRex.Channel;
using TelteRex.LitJson;
using TelteRex.Util;
using Evdebex.Friend;

namespace TelteRex
{
	/// <summary>
	/// 채널링 관리
	/// </summary>
	public class MaldivesChannelManager
	{
		#region IVars...
		/// <summary>
		/// channel authorize local key
		/// </summary>
		public static string CHANNEL_AUTHORIZE_KEY = "auzhorized_device";
		/// <summary>
		/// channel authorize enum
		/// </summary>
		public enum AuthorizedType
		{
			GUEST_AUTHORIZED,
			CHANNEL_AUTHORIZED,
			NONE_AUTHORIZED
		}
		/// <summary>
		/// current channel
		/// </summary>
		private static MaldivesChannelComponent _curChannel;
		/// <summary>
		/// channel state
		/// </summary>
		private static State _state = State.Channeling_Invalid;
		/// <summary>
		/// send message completed
		/// </summary>
		private static MaldivesChannelComponent.OnActionResult onSendMessage;
		/// <summary>
		/// channel result delegate
		/// </summary>
		/// <param name="result">result</param>
		/// <param name="data">data</param>
		public delegate void ChannelingResult(MaldivesResult result, IMaldivesChannel data);
		/// <summary>
		/// send timeout coroutine
		/// </summary>
		private static Coroutine timeoutCoroutine;
		#endregion

		#region Properties...
		/// <summary>
		/// 채널링 상태
		/// </summary>
		public static State ChannelingState
		{
			get { return _state; }
			private set
			{
				_state = value;
				CommonUtil.Log(value);
			}
		}
		/// <summary>
		/// 매니저가 관리하고 있는 현재 채널
		/// </summary>
		public static IMaldivesChannel curChannel { get { return _curChannel; } }
		/// <summary>
		/// 채널링 가능 여부
		/// </summary>
		public static AuthorizedType isAuthorizedDevice
		{
			get
			{
				// An empty value means no sign-in has been recorded. StartChanneling writes "-1"
				// while sign-in is in progress, which matches neither empty nor the guest id, so
				// it reads as CHANNEL_AUTHORIZED until sign-in finishes.
				string value = CommonUtil.GetLocalPrefs(CHANNEL_AUTHORIZE_KEY);
				if (String.IsNullOrEmpty(value))
					return AuthorizedType.NONE_AUTHORIZED;
				else if (value == CommonUtil.GetGuestUserId())
					return AuthorizedType.GUEST_AUTHORIZED;
				return AuthorizedType.CHANNEL_AUTHORIZED;
			}
		}
		#endregion
		
		#region Channel methods...
		/// <summary>
		/// channelmanager ready state
		/// </summary>
		public enum State
		{
			/// <summary>
			/// 무효 상태
			/// </summary>
			Channeling_Invalid,
			/// <summary>
			/// 채널링 초기화
			/// </summary>
			Channeling_Init,
			/// <summary>
			/// 채널 로그인
			/// </summary>
			Channeling_Login,
			/// <summary>
			/// 내 프로필 정보 SET
			/// </summary>
			Channeling_RequestMe,
			/// <summary>
			/// 친구 리스트 SET
			/// </summary>
			Channeling_RequestFriend,
			/// <summary>
			/// 친구 정보 요청 및 응답 처리까지 완료
			/// </summary>
			Channeling_Available,
			/// <summary>
			/// 메시지 전송 중
			/// </summary>
			Channeling_SendMessage,
			/// <summary>
			/// 채널 로그아웃
			/// </summary>
			Channeling_Logout,
			/// <summary>
			/// 채널 회원탈퇴
			/// </summary>
			Channeling_Withdraw,
			/// <summary>
			/// 채널링 실패
			/// </summary>
			Channeling_Failed,
			/// <summary>
			/// 채널링 진행중
			/// </summary>
			Channeling_Processing
		}
		
		/// <summary>
		/// Uid, data 를 가지고 친구데이터를 필터링해서 출력
		/// </summary>
		/// <param name="uid">uid</param>
		/// <returns></returns>
		public static ChannelUserData Find(string uid)
		{
			// 접속중인 채널이 없는 경우 nullreturn
			if (curChannel == null || curChannel.channelData == null)
				return null;

			if (curChannel.channelData.meUid == uid)
				return curChannel.channelData.meData;
			else if (curChannel.channelData.friendList.ContainsKey(uid))
				return curChannel.channelData.friendList[uid];
			else
				return null;
		}
		
		/// <summary>
		/// 채널러 리셋
		/// </summary>
		public static void ResetChanneling()
		{
			_curChannel = null;
			ChannelingState = State.Channeling_Invalid;
			// Only the reference is dropped. A send timeout already running keeps going, and it
			// only acts if the state is still SendMessage.
			timeoutCoroutine = null;
		}

		/// <summary>
		/// 채널링을 취소
		/// </summary>
		public static void CancelChanneling()
		{
			ChannelingState = State.Channeling_Failed;
		}

		/// <summary>
		/// 채널 시작
		/// </summary>
		/// <param name="isGuest">isGuest</param>
		/// <param name="resultListener">result</param>
		public static IEnumerator StartChanneling(bool isGuest, ChannelingResult resultListener)
		{
			// Marks sign-in as started. It is cleared to empty on failure (with a listener) and
			// replaced by the user uid on success (with a listener), so without a listener this
			// marker stays.
			CommonUtil.SetLocalPrefs(CHANNEL_AUTHORIZE_KEY, "-1");
			
			//채널 받아옴
			if (_curChannel == null)
				_curChannel = MaldivesChannelFactory.GetCurChannel(isGuest);

			CommonUtil.Log(ChannelingState);
			MaldivesResult result = null;
			// Each step only starts its request and sets Processing. The callback moves the state
			// on, and the loop polls once per frame. Callbacks that fire at once let several steps
			// run within one frame.
			while (ChannelingState != State.Channeling_Failed && ChannelingState != State.Channeling_Available)
			{
				// 채널처음 시작
				if (ChannelingState == State.Channeling_Invalid)
				{
					CommonUtil.Log("ChannelingInit");
					result = null;
					// Processing is set before the call, so a callback that fires at once can
					// still overwrite it with Init or Failed.
					ChannelingState = State.Channeling_Processing;
					//채널러 초기화
					_curChannel.ChannelingInit(delegate(MaldivesResult init_result)
					{
						if (!init_result.isSuccess)
						{
							result = init_result;
							ChannelingState = State.Channeling_Failed;
						}
						else
							ChannelingState = State.Channeling_Init;
					});
				}
				//채널러에 로그인 시도
				if (ChannelingState == State.Channeling_Init)
				{
					CommonUtil.Log("ChannelingLogin");
					result = null;
					ChannelingState = State.Channeling_Processing;
					_curChannel.ChannelingLogin(delegate(MaldivesResult login_result)
					{
						if (!login_result.isSuccess)
						{
							result = login_result;
							ChannelingState = State.Channeling_Failed;
						}
						else
							ChannelingState = State.Channeling_Login;
					});
				}
				// 내정보 세팅 동작
				if (ChannelingState == State.Channeling_Login)
				{
					CommonUtil.Log("ChannelingRequestMyData");
					result = null;
					ChannelingState = State.Channeling_Processing;
					_curChannel.RequestMyData(delegate(MaldivesResult request_result)
					{
						if (!request_result.isSuccess)
						{
							result = request_result;
							ChannelingState = State.Channeling_Failed;
						}
						else
							ChannelingState = State.Channeling_RequestMe;
					});
				}
				// 친구정보 세팅 동작
				if (ChannelingState == State.Channeling_RequestMe)
				{
					CommonUtil.Log("ChannelingRequestFriendData");
					result = null;
					ChannelingState = State.Channeling_Processing;
					_curChannel.RequestFriendData(delegate(MaldivesResult request_result)
					{
						if (!request_result.isSuccess)
						{
							result = request_result;
							ChannelingState = State.Channeling_Failed;
						}
						else
							ChannelingState = State.Channeling_Available;
					});
				}
				yield return null;
			}
			//로그인에 실패했다면...
			if (ChannelingState == State.Channeling_Failed)
			{
				// The state falls back to Invalid, so a later StartChanneling runs
				// ChannelingInit again before login.
				ChannelingState = State.Channeling_Invalid;
				// 리스너가 있다면 리턴...
				if (resultListener != null)
				{
					CommonUtil.SetLocalPrefs(CHANNEL_AUTHORIZE_KEY, String.Empty);
					// A null result means the step callbacks never reported a failure, for example
					// when CancelChanneling set Failed from outside. Error 10001 is substituted
					// for that case.
					if (result == null)
						result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, 10001, "authenticate force cancel");
					
					resultListener(result, null);
				}
			}
			//로그인에 성공했다면...
			else if (ChannelingState == State.Channeling_Available)
			{
				if (resultListener != null)
				{
					// 채널 인증정보 세팅
					CommonUtil.SetLocalPrefs(CHANNEL_AUTHORIZE_KEY, _curChannel.channelData.meUid);
					CommonUtil.Log(_curChannel.channelData.meUid);
					// 리스너가 있다면 리턴...
					resultListener(MaldivesResult.CreateSuccess(), _curChannel);
				}
			}
		}

		/// <summary>
		/// 채널로그아웃
		/// </summary>
		/// <param name="resultListener">result</param>
		public static void LogoutChannel(MaldivesChannelComponent.OnActionResult resultListener)
		{
			// The auth key is cleared before the logout result arrives, so a failed logout still
			// leaves the device unauthorized. _curChannel must be non-null here.
			ChannelingState = State.Channeling_Logout;
			// 채널 인증정보 초기화
			CommonUtil.SetLocalPrefs(CHANNEL_AUTHORIZE_KEY, String.Empty);
			// do
			_curChannel.ChannelingLogout(resultListener);
		}

		/// <summary>
		/// 채널 탈퇴
		/// </summary>
		/// <param name="resultListener"></param>
		public static void WithdrawChannel(MaldivesChannelComponent.OnActionResult resultListener)
		{
			ChannelingState = State.Channeling_Withdraw;
			// 채널 인증정보 초기화
			CommonUtil.SetLocalPrefs(CHANNEL_AUTHORIZE_KEY, String.Empty);
			// do
			_curChannel.ChannelingWithdraw(resultListener);
		}

		/// <summary>
		/// refresh channel friend info
		/// </summary>
		public static void RefreshChannelFriend(JsonData friendArray)
		{
			// friendArray does not have any elements
			friendArray.DeclareArray();
			// set!
			if (friendArray.IsArray)
			{
				for (int i = 0; i < friendArray.Count; i++)
				{
					FriendProfileData friendItem = JsonMapper.ToObject<FriendProfileData>(friendArray[i].ToJson());
					// Only friends already in the channel list are refreshed. Unknown uids are
					// skipped, so no entries are added.
					if (_curChannel.channelData.friendList.ContainsKey(friendItem.FriendUID))
						_curChannel.channelData.friendList[friendItem.FriendUID].RefreshInviteData(friendArray[i]);
				}
			}
		}

		/// <summary>
		/// invite friend
		/// </summary>
		/// <param name="toUID">invite target uid</param>
		/// <param name="result">result</param>
		[Obsolete("Use Champion.SocialPlatforms.ISocialPlatform.Invite")]
		public static void InviteChannelFriend(string toUID, MaldivesChannelComponent.OnActionResult result)
		{
		}

		/// <summary>
		/// 아이템 1개 선물 보내기
		/// </summary>
		/// <param name="toMemberIdx">toMemberIdx</param>
		public static void SendGiftApToChannel(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			if (ChannelingState != State.Channeling_Available)
			{
				CommonUtil.Log(MaldivesResult.ErrorLevel.ERROR, "메시지 보낼수있는 채널링 상태가 아닙니다.");
				return;
			}
			
			// OnSendMessage must run before the channel call so that a callback firing at once
			// sees SendMessage state and the stored listener.
			OnSendMessage(result);
			_curChannel.ApGiftChannelFriend(toMemberIdx, delegate(MaldivesResult send_result)
			{
				OnSendMessageDone(send_result);
			});
		}
		
		/// <summary>
		/// 선물 보내기
		/// </summary>
		/// <param name="toMemberIdx">toMemberIdx</param>
		public static void SendGiftRestUserToChannel(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			if (ChannelingState != State.Channeling_Available)
			{
				CommonUtil.Log(MaldivesResult.ErrorLevel.ERROR, "메시지 보낼수있는 채널링 상태가 아닙니다.");
				return;
			}
			
			OnSendMessage(result);
			_curChannel.GiftRestChannelFriend(toMemberIdx, delegate(MaldivesResult send_result)
			                              {
				OnSendMessageDone(send_result);
			});
		}

		/// <summary>
		/// 소셜매치 결과 이겼을때 세팅
		/// </summary>
		/// <param name="toMemberIdx">toMemberIdx</param>
		public static void SendSocialMatchResultWinToChannel(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			if (ChannelingState != State.Channeling_Available)
			{
				CommonUtil.Log(MaldivesResult.ErrorLevel.FATAL, "메시지 보낼수있는 채널링 상태가 아닙니다.");
				return;
			}
			// Match results bypass OnSendMessage, so no timeout applies. If the callback never
			// fires, the state stays SendMessage and blocks every other send.
			ChannelingState = State.Channeling_SendMessage;
			_curChannel.SocialMatchResultWin(toMemberIdx, delegate (MaldivesResult send_result) {
				ChannelingState = State.Channeling_Available;
				if (result != null)
					result(send_result);
			});
		}
		
		/// <summary>
		/// 소셜매치 결과 졌을때 세팅
		/// </summary>
		/// <param name="toMemberIdx">toMemberIdx</param>
		public static void SendSocialMatchResultLoseToChannel(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			if (ChannelingState != State.Channeling_Available)
			{
				CommonUtil.Log(MaldivesResult.ErrorLevel.FATAL, "메시지 보낼수있는 채널링 상태가 아닙니다.");
				return;
			}
			ChannelingState = State.Channeling_SendMessage;
			_curChannel.SocialMatchResultLose(toMemberIdx, delegate (MaldivesResult send_result) {
				ChannelingState = State.Channeling_Available;
				if (result != null)
					result(send_result);
			});
		}
		
		/// <summary>
		/// 메시지 보내기
		/// </summary>
		/// <param name="toMemberIdx">toUid</param>
		/// <param name="message">message</param>
		public static void SendMessageToChannel(long toMemberIdx, string message, string templateId, Dictionary<string, string> metaInfo, MaldivesChannelComponent.OnActionResult result)
        {
			if (ChannelingState != State.Channeling_Available)
			{
				CommonUtil.Log(MaldivesResult.ErrorLevel.ERROR, "메시지 보낼수있는 채널링 상태가 아닙니다.");
				return;
			}

			// The channel needs the friend's channel uid, which is resolved from the member index.
			// An unknown index returns early without calling the listener.
			FriendProfileData friendData = MaldivesFriend.Find(toMemberIdx);
			
			if (friendData == null)
			{
				CommonUtil.Log(MaldivesResult.ErrorLevel.ERROR, "친구 정보가 없습니다.");
				return;
			}
			
			OnSendMessage(result);
			_curChannel.RequestSendMessage(friendData.FriendUID, templateId, message, metaInfo, delegate(MaldivesResult send_result)
			                               {
				OnSendMessageDone(send_result);
			});
        }


		/// <summary>
		/// 채널간 메시지 보내기 허용 (Maldives 밖에서 하게됨)
		/// </summary>
		/// <param name="allow"></param>
		public static void AllowChannelMessage(bool allow)
		{
		}
		#endregion
		
		#region messaging control...
		/// <summary>
		/// send message timeout time
		/// </summary>
		private static float timeoutSeconds { get { return 15f; } }
		/// <summary>
		/// on message request
		/// </summary>
		private static void OnSendMessage(MaldivesChannelComponent.OnActionResult result)
		{
			if (ChannelingState != State.Channeling_Available)
				return;
			ChannelingState = State.Channeling_SendMessage;
			onSendMessage = result;
			// At most one send is in flight. The state check above rejects a second send while
			// this one waits.
			timeoutCoroutine = TelteRexController.Instance.StartCoroutine(WaitSendMessageResult());
		}
		/// <summary>
		/// on message request completed
		/// </summary>
		private static void OnSendMessageDone(MaldivesResult send_result)
		{
			// The listener is cleared before it is invoked, so a late real reply after a timeout,
			// or the reverse, reaches the listener only once.
			if (ChannelingState == State.Channeling_SendMessage)
				ChannelingState = State.Channeling_Available;
			MaldivesChannelComponent.OnActionResult listener = onSendMessage;
			onSendMessage = null;
			if (timeoutCoroutine != null)
			{
				TelteRexController.Instance.StopCoroutine(timeoutCoroutine);
				timeoutCoroutine = null;
			}
			if (listener != null)
				listener(send_result);
		}
		/// <summary>
		/// on send message timeout
		/// </summary>
		private static void OnSendMessageTimeOut()
		{
			if (ChannelingState != State.Channeling_SendMessage)
				return;
			
			string message = string.Empty;
			// Error 10070 with an empty message marks a client-side send timeout of 15 seconds.
			MaldivesResult result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR,MaldivesResult.ErrorTag.CLIENT, 10070, message);
			OnSendMessageDone(result);
		}
		/// <summary>
		/// wait until sendmessage result comes back
		/// </summary>
		public static IEnumerator WaitSendMessageResult()
		{
			// Unscaled real time is used, so a paused or slowed timeScale does not stretch the
			// 15-second timeout.
			float waitTime = Time.realtimeSinceStartup + timeoutSeconds;
			while (Time.realtimeSinceStartup < waitTime)
			{
				// wait until next frame
				yield return null;
			}
			
			// The handle is cleared before OnSendMessageDone, so it does not try to stop this
			// coroutine, which is already ending.
			timeoutCoroutine = null;
			OnSendMessageTimeOut();
		}
		#endregion
	}
}
