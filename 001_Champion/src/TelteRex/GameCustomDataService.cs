using System;
using Evdebex;
using Evdebex.Xml;

using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;

using GameCustomTableBase = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;


namespace TelteRex
{
	public class GameCustomDataService
	{
		#region callbackDelegate
		public delegate void OnLoadGameCustomData( MaldivesResult result, GameCustomDataService gameCustomData, JsonData ack );
		#endregion delegate
		
		#region GameCustomDataService properties
		
		//DateTime 비교로만 사용되어지고 Cache 데이터가 있음이 확정되어 있다면(비교문 사용조건) 아래 내용은 별의미 없는 코드에 가까움
		//그럼에도 넣어둔 이유는 하드코딩되어 들어간 값 또는 Cache 처리된 상황에 맞추어 표현되는 값이 라는 의미임
		private static DateTime _cachedNextWeekDateTime = DateTime.MaxValue;

		
		/// <summary>
		/// Count week index. based on curr time
		/// </summary>
		/// <returns>The week index.</returns>
		public static short CurWeekIdx
		{
			get
			{
				// Returns week 0 while the league manager is unavailable, so callers cannot tell
				// this apart from a time before the base date.
				if ( !MonoSingleton<DivisionLeagueManager>.available )
					return 0;
	
				DateTime currTime = CommonUtil.UTCNow;
				DateTime WeekIndexBaseDateTime = MonoSingleton<DivisionLeagueManager>.instance.WeekIndexBaseDataTime;
	
				if (0 > currTime.CompareTo(WeekIndexBaseDateTime))
					return 0;
	
				// Week 1 starts at the base time. For example, 15 days after the base gives 15/7+1
				// = 3.
				return (short)((currTime - WeekIndexBaseDateTime).Days / 7 + 1);
			}
		}
	
		public static short DeviceLocalDayOfWeek
		{
			get
			{
				DateTime localTime = CommonUtil.UTCNow.ToLocalTime();
				return (short)localTime.DayOfWeek;
			}
		}
		
		public static DateTime NextWeekDateTime
		{
			get
			{
				// This accesses the league manager instance without the availability check
				// CurWeekIdx performs.
				DateTime nextWeekTime = MonoSingleton<DivisionLeagueManager>.instance.WeekIndexBaseDataTime;
				short CurWeek = CurWeekIdx;
				try
				{
					// Adding CurWeek*7 days from the base gives the start of the following week.
					// For example, week 3 ends at base+21 days.
					nextWeekTime = nextWeekTime.AddDays( CurWeek * 7 );
					_cachedNextWeekDateTime = nextWeekTime;
				}
				catch( System.Exception ex )
				{
					// After an overflow, the last good value is reused if there is one. Otherwise
					// the result saturates to MaxValue or MinValue by the sign of the week.
					if( _cachedNextWeekDateTime < DateTime.MaxValue )
					{
						nextWeekTime = _cachedNextWeekDateTime;
					}
					else if( ex is ArgumentOutOfRangeException )
					{
						if( CurWeek > 0 )
						{
							nextWeekTime = DateTime.MaxValue;
						}
						else if( CurWeek < 0 )
						{
							nextWeekTime = DateTime.MinValue;
						}
					}
				}
				return nextWeekTime;
			}
		}
	

		private DateTime _updateDateTime = default(DateTime);

		#endregion //GameCustomDataService

		/// <summary>
		/// Gets the current clan week idx.( it's base clanWeek index' ClanWeeKIndexBaseDataTime )
		/// </summary>
		/// <value>The current clan week idx.</value>
		public static short CurClanWeekIdx
		{
			get
			{
				DateTime currTime = CommonUtil.UTCNow;
				DateTime ClanWeekIndexBaseDateTime = GameCustomTableBase.Instance.GetClanWeekIndexBaseDateTime();

				// Before the clan base time the index is 0, so NextClanWeekDateTime then returns
				// the base time itself.
				if (0 > currTime.CompareTo(ClanWeekIndexBaseDateTime))
					return 0;

				return (short)((currTime - ClanWeekIndexBaseDateTime).Days / 7 + 1);
			}
		}

		public static DateTime NextClanWeekDateTime
		{
			get
			{
				DateTime nextClanWeekTime = GameCustomTableBase.Instance.GetClanWeekIndexBaseDateTime();
				// Unlike NextWeekDateTime, this has no overflow handling, so an out-of-range
				// result throws ArgumentOutOfRangeException.
				nextClanWeekTime = nextClanWeekTime.AddDays(CurClanWeekIdx * 7);
				return nextClanWeekTime;
			}
		}

		// TelteRex.CommonScene.IxbenixsGameCustomData.initData 대응
		//대신 Intent를 사용하지 않습니다.
		public static void init(TelteRex.Core.Intent it)
		{
		}
		
		//TelteRex.CommonScene.IxbenixsGameCustomData.initData 대응
		//대신 초기에 받은 데이터로 부터 생성하지 않습니다.
		private GameCustomDataService(JsonData json)
		{
		}

		
		#region static 함수
		public static GameCustomDataService RefreshGameCustomData(JsonData ack)
		{
			GameCustomDataService gameCustomData = new GameCustomDataService(ack);
			return gameCustomData;
		}
		
		public static void LoadGameCustomData(JsonData extData, OnLoadGameCustomData result)
		{
			TelteRexController.Instance.SendPacket("GameCustomData/DownloadGameCustomData", extData,
				delegate (MaldivesResult download_result, JsonData req, JsonData ack )
				{
					GameCustomDataService gameCustomData = null;
					if( download_result.isSuccess )
					{
						gameCustomData = new GameCustomDataService( ack );
					}
					
					// The callback is invoked without a null check, so a null callback throws
					// here.
					result( download_result, gameCustomData, ack );
				});
		}
		#endregion
		
		#region 기타 public 함수
		public bool HasKey(string key)
		{
			return false;
		}
		
		public string ToDebugString()
		{
			string res = string.Empty;
			return res;
		}
		
		public bool IsExpiredData()
		{
			DateTime now			= CommonUtil.UTCNow;	// 180043. Local 시간과 서버 시간이 다를경우를 대비하여 서버 시간을 가져옴.
			// Only day-of-month and hour are compared, so data updated at the same day and hour in
			// another month counts as current. The default update time is year 1, day 1, hour 0.
			return (now.Day != _updateDateTime.Day || now.Hour != _updateDateTime.Hour);
		}
		#endregion
	}
}
