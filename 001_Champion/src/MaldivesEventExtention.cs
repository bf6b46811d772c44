using System;
using UnityEngine;
using Evdebex;
using Evdebex.Event;
using TelteRex.Util;

public static class MaldivesEventExtention
{
	private static readonly TimeSpan AllDayStartTime = new TimeSpan(0, 0, 0);
	private static readonly TimeSpan AllDayEndTime = new TimeSpan(23, 59, 59);

	/// <summary>
	/// IsExpired the specified info.
	/// </summary>
	/// <param name="info">Info.</param>
	public static bool IsExpired(this InGameEventInfo info)
	{
		return (info.GetRemainTime() <= TimeSpan.Zero);
	}
	
	public static TimeSpan GetRemainTime(this InGameEventInfo info)
	{
		if (info == null || !info.CheckActive())
			return TimeSpan.Zero;

		TimeSpan remainTime = TimeSpan.Zero;
		// All-day, every-day events count down to EndDate. Others count down to today's EndTime,
		// so the remaining time is at most one day.
		if (info.IsAllDay() && info.IsEveryDay())
		{
			remainTime = info.EndDate - CommonUtil.UTCNow;
		}
		else
		{
			DateTime now = CommonUtil.UTCNow;
			// This uses only the hour, minute and second of EndTime. With EndTime 18:00:00 at
			// 15:30 UTC, the result is 2h30m.
			DateTime endTime = new DateTime(now.Year, now.Month, now.Day, info.EndTime.Hours, info.EndTime.Minutes, info.EndTime.Seconds);
			remainTime = endTime - CommonUtil.UTCNow;
		}
		
		return remainTime;
	}

	/// <summary>
	/// CheckValid the specified info.
	/// 시간 유효범위 체크
	/// </summary>
	/// <param name="info">Info.</param>
	public static bool CheckValid(this InGameEventInfo info)
	{
		DateTime currTime = CommonUtil.UTCNow;
		if (currTime < info.StartDate || currTime > info.EndDate)
			return false;

		return true;
	}

	/// <summary>
	/// CheckActive the specified info.
	/// CheckValid + 요일 + 시간 까지 체크
	/// </summary>
	/// <param name="info">Info.</param>
	public static bool CheckActive(this InGameEventInfo info)
	{
		// Valid 체크
		if (!info.CheckValid())
			return false;

		// 요일 체크
		DayOfWeek currWeek = CommonUtil.UTCNow.DayOfWeek;
		// A day missing from EnableDaysofWeek counts as disabled here, but IsEveryDay indexes it
		// directly and would throw first.
		if (!info.IsEveryDay() && !(info.EnableDaysofWeek.ContainsKey(currWeek) && info.EnableDaysofWeek[currWeek]))
			return false;

		// 시간 체크
		if (!info.IsAllDay())
		{
			DateTime now = CommonUtil.UTCNow;
			DateTime startDay = new DateTime(now.Year, now.Month, now.Day) + info.StartTime;
			DateTime endDay = new DateTime(now.Year, now.Month, now.Day) + info.EndTime;
			// The bounds are inclusive on the same UTC day. A window that crosses midnight, where
			// EndTime is before StartTime, is never active.
			if (now < startDay || now > endDay)
				return false;
		}
		return true;
	}

	/// <summary>
	/// 매일 하루종일 체크
	/// </summary>
	/// <returns><c>true</c>, if every day was ised, <c>false</c> otherwise.</returns>
	/// <param name="info">Info.</param>
	private static bool IsAllDay(this InGameEventInfo info)
	{
		// 시작시간 체크
		if (info.StartTime != AllDayStartTime) return false;
		// 종료시간 체크
		if (info.EndTime != AllDayEndTime) return false;

		return true;
	}

	/// <summary>
	/// 매일 체크
	/// </summary>
	/// <returns><c>true</c>, if every day was ised, <c>false</c> otherwise.</returns>
	/// <param name="info">Info.</param>
	private static bool IsEveryDay(this InGameEventInfo info)
	{
		for (int i = (int)DayOfWeek.Sunday; i <= (int)DayOfWeek.Saturday; i++)
		{
			// Every DayOfWeek key from Sunday to Saturday must be present, or the indexer throws.
			if (!info.EnableDaysofWeek[(DayOfWeek)i])
				return false;
		}
		return true;
	}
}
