/*
 * Holds one channel user's profile and invite state, with virtual members so subclasses can pin
 * values. RefreshInviteData updates invite fields from a server JSON object, CanInvite compares
 * time since the last invite with the table's invite term, and GetNameWithoutUnsupportedChar
 * filters the name through the common character filter.
 */
using System;
using System.Text;
using Evdebex.Xml;
using Evdebex.GameCustomData;
using TelteRex.LitJson;
using TelteRex.Util;

namespace TelteRex.Channel
{
	public class ChannelUserData
	{
		public ChannelUserData()
		{

		}

		public virtual string name
		{
			get;
			set;
		}

		[Obsolete("카카오 국내 서비스시에 사용하는 옵션으로 제거 예정입니다.")]
		public virtual bool messageBlocked
		{
			get;
			set;
		}

		public virtual bool isGamePlaying
		{
			get;
			set;
		}

		public virtual string profileImageUrl
		{
			get;
			set;
		}

		public virtual bool supportedDevice
		{
			get;
			set;
		}

		public virtual string uid
		{
			get;
			set;
		}

		public virtual bool CanInvite
		{
			get
			{
				// A never-set lastInviteTime is DateTime.MinValue, so the elapsed time is very
				// large and inviting is allowed.
				return (CommonUtil.UTCNow - lastInviteTime) > BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendInviteTerm();
			}
		}

		public virtual long memberIdx { get; set; }

		public virtual DateTime lastInviteTime { get; set; }

		public virtual void RefreshInviteData(JsonData json)
		{			
			// Set to now first so a null or partial JSON still records the invite;
			// LAST_INVITE_TIME, when present, replaces it as a tick count.
			lastInviteTime = CommonUtil.UTCNow;

			if (json == null)
			{
				return;
			}

			if (json.ContainsKey("IS_GAME_PLAYING"))
			{
				isGamePlaying = (bool)json["IS_GAME_PLAYING"];
			}

			if (json.ContainsKey("LAST_INVITE_TIME"))
			{
				lastInviteTime = new DateTime((long)json["LAST_INVITE_TIME"]);
			}

			if (json.ContainsKey("USER_MEMBERIDX"))
			{
				memberIdx = (long)json["USER_MEMBERIDX"];
			}
		}

        /// <summary>
        /// 특수문자를 제거한 name을 반환한다.
        /// </summary>
        /// <returns></returns>
		public string GetNameWithoutUnsupportedChar(){

			// Null or empty gives "Guest"; a name whose every character is filtered out gives an
			// empty string instead.
			if( name == null || name.Length == 0 ){
				return "Guest";
			}

			StringBuilder sb = new StringBuilder();

			for(int i=0; i<name.Length; ++i)
			{
				if(CanShowCharacter(name[i]) != '\0')
                {
                    sb.Append(name[i]);
                }
            }

            return sb.ToString();
        }

        private static char CanShowCharacter(char ch)
        {
			// A character is kept only when CheckPermission returns true; otherwise '\0' marks it
			// for removal, so a literal '\0' in the name is dropped too.
			bool isUnsupported = Evdebex.FilterExtension.CheckPermission(ch, FilterType.Common);

            if (isUnsupported == false)
            {
                return '\0';
            }

            return ch;
        }
    }
}
